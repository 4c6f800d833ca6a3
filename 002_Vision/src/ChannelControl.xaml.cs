/*
 * Shows a channel's settings in a property grid and passes the user's edits on to the matching
 * channel view held by the MainController manager. ShowProperty puts an object into the grid and
 * ClearProperties empties it; both log any exception through App.LogError instead of rethrowing.
 * Each edit raises the ValueChanged handler, which picks the action from the edited property's
 * display name.
 */
using MethodDecorator.Fody.Interfaces;
using ML_AWG_Manager;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Vision 
{
	/// <summary>
	/// Interaction logic for ChannelControl.xaml
	/// </summary>
	public partial class ChannelControl : UserControl
	{
		#region 변수
		private AWGMGR_AMPLITUDESCALE[] amplitude = new AWGMGR_AMPLITUDESCALE[4];
		ChannelControlModel controlModel;
		#endregion

		#region 생성자
		[AddToLog]
		public ChannelControl()
		{
			InitializeComponent();

			// All four slots start at the same 125 mVp, 50 Ohm scale.
			amplitude[0] = AWGMGR_AMPLITUDESCALE.AMPLITUDE_125mVp_50Ohm;
			amplitude[1] = AWGMGR_AMPLITUDESCALE.AMPLITUDE_125mVp_50Ohm;
			amplitude[2] = AWGMGR_AMPLITUDESCALE.AMPLITUDE_125mVp_50Ohm;
			amplitude[3] = AWGMGR_AMPLITUDESCALE.AMPLITUDE_125mVp_50Ohm;
		}

		#endregion

		#region 메소드
		[AddToLog]
		public void ShowProperty(object channelControlModel)
		{
			try
			{
				properties.SelectedObject = channelControlModel;
			}
			catch (Exception e)
			{
				App.LogError(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		[AddToLog]
		public void ClearProperties()
		{
			try
			{
				properties.SelectedObject = null;
			}
			catch (Exception e)
			{
				App.LogError(this.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, e);
			}
		}

		#endregion

		#region 이벤트
		[AddToLog]
		private void properties_ValueChanged(object sender, ValueChangedEventArgs args)
		{
			
			PropertyGrid grid = (sender as PropertyGrid);
			// This field is overwritten on every edit; an object of another type in the grid makes
			// it null, so the edit is ignored.
			controlModel = (grid.SelectedObject as ChannelControlModel);
			if (controlModel != null)
			{
				// Channel is treated as 1-based: channel 1 maps to ChannelView[0].
				int channel = controlModel.Channel;

				// A display name not listed below matches no case and is ignored.
				switch (args.Property.DisplayName)
				{
					case "Graph Color":
						// Only the brush's Color is passed on.
						MainController.GetManager().ChannelView[channel - 1].SetGraphColor((args.NewValue as SolidColorBrush).Color);
						break;
					case "Horizontal Marker":
						MainController.GetManager().ChannelView[channel - 1].ChangeHorizontalMarkerState((bool)args.NewValue);
						break;
					case "Vertical Marker":
						MainController.GetManager().ChannelView[channel - 1].ChangeVerticalMarkerState((bool)args.NewValue);
						break;
					case "Enable Channel":
						break;
					case "Mode":
						MainController.GetManager().ChannelView[channel - 1].ChangeMode((ChannelControlModel.chmode)args.NewValue);
						break;
					
				}
			}
		}
        #endregion
    }
}

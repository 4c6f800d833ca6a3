/*
 * Manages a set of devices, each reached through its own MLAWG_Manager keyed by IP, behind one
 * process-wide instance returned by GetManager. Callers register an IP with AddDevice, call
 * Connect, then pick it with SetActiveDevice. Most setters act only on the active device and
 * return false when none is selected or its ConnectionStatus entry is false. The async setters run
 * the blocking device call on the thread pool, wrap it in MainController's busy state, and most of
 * them also hold MonitorTab.Flag false until the call ends. Each one logs the status and turns
 * SUCCESS into true. GetBoardInfo(IP, ...) caches board info, and SetLinerate and GetClockout read
 * it to choose a clock mode.
 */
using ML_AWG_Manager;
using ML;
using MLFrameWork;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Reflection;

namespace Vision
{
	/// <summary>
	/// State is the two dictionaries keyed by IP, the ActiveDevice selection and the cached
	/// boardInfo, all on the static instance that GetManager returns.
	/// </summary>
	public sealed class DeviceManager
	{
		public DeviceManager()
		{
		}

		/// <summary>
		/// A standalone manager that is never stored in Devices; only GetClockout uses it, and that
		/// method checks neither ActiveDevice nor connection state.
		/// </summary>
		private MLAWG_Manager manager = new MLAWG_Manager();

		/// <summary>
		/// An empty string means no device is selected; each method that indexes by ActiveDevice
		/// tests for this first.
		/// </summary>
		private string ActiveDevice = "";

		/// <summary>
		/// AddDevice and RemoveDevice keep the keys of Devices and ConnectionStatus paired, but
		/// SetConnectionStatus with an unregistered IP adds a key to ConnectionStatus alone,
		/// because the indexer setter inserts missing keys.
		/// </summary>
		private Dictionary<string, MLAWG_Manager> Devices = new Dictionary<string, MLAWG_Manager>();

		private Dictionary<string, bool> ConnectionStatus = new Dictionary<string, bool>();

		private static DeviceManager inst = new DeviceManager();

		/// <summary>
		/// Holds the info of one board, whichever IP supplied it, so after ActiveDevice changes it
		/// still describes the last board queried successfully.
		/// </summary>
		private BoardInfo boardInfo;
		/// <summary>
		/// The IP is not checked; if it was never added, GetConnectionStatus throws
		/// KeyNotFoundException at its ConnectionStatus lookup.
		/// </summary>
		public void SetActiveDevice(string IP)
		{
			ActiveDevice = IP;
		}

		public void AddDevice(string IP)
		{
			// Dictionary.Add throws ArgumentException for an IP that is already registered, so the
			// next line is not reached and ConnectionStatus stays unchanged.
			Devices.Add(IP, new MLAWG_Manager());
			ConnectionStatus.Add(IP, false); // Set Connection Status of All devices to false for default
		}

		public void RemoveDevice(string IP)
		{
			// Clearing the selection first means later active-device calls stop at their
			// empty-string guard instead of indexing a removed key.
			if (IP == ActiveDevice)
			{
				ActiveDevice = "";
			}

			// For an unknown IP, Remove returns false and does not throw.
			Devices.Remove(IP);
			ConnectionStatus.Remove(IP);
		}

		/// <summary>
		/// Runs the device's blocking Connect on the thread pool between the two busy-state calls
		/// and records the result in ConnectionStatus inside the task. On failure it shows a
		/// message box as well as logging. For an IP never added, Devices[IP] throws inside the
		/// task and the await rethrows the exception.
		/// </summary>
		[AddToLog]
		public async Task<bool> Connect(string IP)
		{
			// Starts as a failure value, so any reply other than SUCCESS from the device counts as
			// failure.
			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;

			MainController.GetManager().EnterBusyState(true, "Connecting...");
			await Task.Run(() => {

				status = Devices[IP].Connect(IP);
				ConnectionStatus[IP] = status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
			});
			MainController.GetManager().EnterBusyState(false, "");

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				MLMsgBox.Show("Connection", "Failed to connect to device with IP : " + IP, MessageBoxType.Failed);
				Logger.Exception("<" + GetType().Name + "::Connect> Failed to connect to device with IP : " + IP + " : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::Connect> Connected to device with IP : " + IP + " : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		[AddToLog]
		public string GetActiveDevice() => ActiveDevice;

		/// <summary>
		/// Targets the given IP, not ActiveDevice, so it can run before a device is selected.
		/// ConnectionStatus[IP] still throws for an IP never added. The device call runs on the
		/// caller's thread between the two busy-state calls.
		/// </summary>
		[AddToLog]
		public bool GetBoardInfo(string IP, ref BoardInfo info)
		{

			if (!ConnectionStatus[IP])
			{
				return false;
			}
			else
			{
				MainController.GetManager().EnterBusyState(true, "Getting info...");
				AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
				status = Devices[IP].GetInfo(ref info);
				MainController.GetManager().EnterBusyState(false, "");

				if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
				{
					Logger.Exception("<" + GetType().Name + "::GetBoardInfo> Failed to get board info : " + status);
				}
				else
				{
					Logger.Info("<" + GetType().Name + "::GetBoardInfo> Board info Fetched successfully : " + status);
				}

				// Only this overload stores the result, and only when GetInfo succeeds.
				// SetLinerate and GetClockout rely on this cached value.
				if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
					boardInfo = info;
				return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
			}
		}

		/// <summary>
		/// Uses the same guard as GetBoardInfo(IP, ...): ConnectionStatus[IP] must be true. It
		/// hands config by ref to SetNetworkConfiguration, and the busy state is set only while
		/// that call runs.
		/// </summary>
		[AddToLog]
		public bool SetEthernetSettings(string IP, ref NetworkConfiguration config)
		{
			if (!ConnectionStatus[IP])
			{
				return false;
			}
			else
			{
				MainController.GetManager().EnterBusyState(true, "Setting Ethernet Settings...");
				AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
				status = Devices[IP].SetNetworkConfiguration(ref config);
				MainController.GetManager().EnterBusyState(false, "");

				if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
				{
					Logger.Exception("<" + GetType().Name + "::SetEthernetSettings> Failed to Set Ethernet Settings : " + status);
				}
				else
				{
					Logger.Info("<" + GetType().Name + "::SetEthernetSettings> Ethernet Settings Set successfully : " + status);
				}

				return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
			}
		}

		/// <summary>
		/// Marks the IP disconnected after the device call and returns true whatever that call did;
		/// Devices[IP] throws for an unregistered IP.
		/// </summary>
		[AddToLog]
		public bool Disconnect(string IP)
		{
			Devices[IP].Disconnect();
			ConnectionStatus[IP] = false;
			return true;
		}

		/// <summary>
		/// Hands back the device's status as it is, with no connection check and no logging.
		/// </summary>
		[AddToLog]
		public AWGMGR_STATUS SetPowerSaving(string IP, bool enable)
		{
			return Devices[IP].SetPowerSavingMode(enable);
		}

		/// <summary>
		/// The &amp;&amp; short-circuits, so ConnectionStatus is never indexed with the empty key.
		/// A non-empty ActiveDevice that is missing from ConnectionStatus throws.
		/// </summary>
		[AddToLog]
		public bool GetConnectionStatus()
		{
			return ActiveDevice != "" && ConnectionStatus[ActiveDevice];
		}

		/// <summary>
		/// Changes the recorded state only; no device call is made.
		/// </summary>
		[AddToLog]
		public void SetConnectionStatus(string IP, bool status)
		{
			ConnectionStatus[IP] = status;
		}

		/// <summary>
		/// Runs four steps in order on the thread pool: internal clock source, clock mode, SetRate,
		/// then WaitForSetRate. A failed step returns from the lambda early, so status keeps the
		/// code of the first failure. For example, if SetClockMode fails, SetRate is never called
		/// and the TxContent entries keep their old rate and OSR.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetLinerate(double rate, AWGMGR_OSR osr)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}
			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			bool forceupdate = false;
			int timeout = 0;

			await Task.Run(() => {
				status = Devices[ActiveDevice].SetClockSource(AWGMGR_CLOCKSOURCE.AWGMGR_CLKSOURCE_INTERNAL);
				if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
				{
					return;
				}

				// Board ID 4100 selects dual-rate master mode and any other ID selects plain
				// master mode. GetClockout makes the same test, so the two must change together.
				if (boardInfo.boardID == 4100)
				{
					status = Devices[ActiveDevice].SetClockMode(AWGMGR_CLOCKMODE.AWGMGR_CLKMODE_MASTER_DUALRATE);
				}
				else
				{
					status = Devices[ActiveDevice].SetClockMode(AWGMGR_CLOCKMODE.AWGMGR_CLKMODE_MASTER);
				}
				if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
				{
					return;
				}

				// WaitForSetRate runs only after SetRate reports success; forceupdate and timeout
				// are passed to them unchanged.
				status = Devices[ActiveDevice].SetRate(rate, osr, forceupdate);
				if (status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
				{
					status = Devices[ActiveDevice].WaitForSetRate(timeout);
				}
			});

			// The four TxContent entries take the new rate and OSR only when the board applied
			// them, so the UI shows what the board confirmed.
			for (int i = 0; status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS && i < 4; i++)
			{
				MainController.GetManager().TxContent[i].SetLinerate(rate);
				MainController.GetManager().TxContent[i].SetOSR(osr);
			}

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetLinerate> Failed to set Linerate : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetLinerate> Linerate Set successfully : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Updates only the state held by MainController, the four TxContent entries and
		/// AddWaveform, with no device call and no connection check. AddWaveform.SetSettings gets
		/// the same arguments on each of the four passes.
		/// </summary>
		[AddToLog]
		public void setRate(double rate, AWGMGR_OSR osr, AWGMGR_WVFRMMODE mode)
		{
			for (int i = 0; i < 4; i++)
			{
				MainController.GetManager().TxContent[i].SetLinerate(rate);
				MainController.GetManager().TxContent[i].SetOSR(osr);

				MainController.GetManager().AddWaveform.SetSettings(rate, osr, mode);
			}
		}
		/// <summary>
		/// Computes through the standalone manager field rather than a device in Devices. It uses
		/// the same board ID test as SetLinerate, so the clock mode here matches the one
		/// SetLinerate would set on the board.
		/// </summary>
		[AddToLog]
		public double GetClockout(double DACLineRate, AWGMGR_OSR OSR)
		{
			if (boardInfo.boardID == 4100)
			{
				return manager.GetClockOut(DACLineRate, OSR, AWGMGR_CLOCKMODE.AWGMGR_CLKMODE_MASTER_DUALRATE);
			}
			else
			{
				return manager.GetClockOut(DACLineRate, OSR, AWGMGR_CLOCKMODE.AWGMGR_CLKMODE_MASTER);
			}
		}

		/// <summary>
		/// Neither the busy state nor MonitorTab.Flag is touched here. The caller's arrays are
		/// handed to the device call on the thread pool, so the caller should leave them alone
		/// until the returned task completes.
		/// </summary>
		[AddToLog]
		public async Task<bool> ReadADCData(int nbSamples, double[] xPattern, double[,] yValues)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}
			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;

			await Task.Run(() => {
				status = Devices[ActiveDevice].ReadADCData(nbSamples, xPattern, yValues);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::ReadADCData> Failed to Read ADC Data : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::ReadADCData> ADC Data Read successfully : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Sets MonitorTab.Flag false for the length of the device call, then sets it to true
		/// whatever the result, not back to its earlier value. The busy state brackets the same
		/// span. The third argument to SetScalingLevel is always true here.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetScale(int channel,  int scale)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting Scale...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetScalingLevel(channel, scale,true);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetScale> Failed to set Amplitude : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetScale> Amplitude Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Uses the same busy-state and MonitorTab.Flag bracketing as SetScale around the device's
		/// SetFilterAmplitude.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetFilterAmplitude(int channel, int amplitude)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting Filter Amplitude...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetFilterAmplitude(channel, amplitude );
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetFilterAmplitude> Failed to set Filter Amplitude : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetFilterAmplitude> Filter Amplitude Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Uses the same bracketing as SetScale; channel and Amplitude go to the device unchanged.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetAmplitude(int channel, int Amplitude) {
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting  Amplitude...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetAmplitude(channel, Amplitude );
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetAmplitude> Failed to set Amplitude : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetAmplitude> Amplitude Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Always passes true as the third argument, as SetScale and SetEyeMode do.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetPRBS(int channel, AWGMGR_PATTERNTYPE PATTERNTYPE)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting PRBS...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetPRBS(channel, PATTERNTYPE,true);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetPRBS> Failed to set PRBS : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetPRBS> PRBS Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Uses the same bracketing as SetScale around the device's SetEyeMode, with true fixed as
		/// the third argument.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetEyeMode(int channel, AWGMGR_SIGMODULATION SIGMODULATION)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting Eye Mode...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetEyeMode(channel, SIGMODULATION,true);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetEyeMode> Failed to set Eye Mode : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetEyeMode> Eye Mode Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}
		
		/// <summary>
		/// Forwards applyConfig, which defaults to true, so callers can choose the last argument
		/// here, unlike in SetPRBS and SetEyeMode.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetHighFilter_AutoGenerated(int channel, AWGMGR_ROLLOFF rolloff, AWGMGR_PULSESHAPING pulseShapping, bool applyConfig = true)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting High Filter AutoGenerated...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetHighFilter_AutoGenerated(channel, rolloff, pulseShapping, applyConfig);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetHighFilter_AutoGenerated> Failed to set High Filter AutoGenerated : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetHighFilter_AutoGenerated> High Filter AutoGenerated Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// The taps array is forwarded as it is; this method checks neither its length nor its
		/// values.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetHighFilter_UserDefined(int channel, int[] taps, bool applyConfig = true)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting High Filter UserDefined...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetHighFilter_UserDefined(channel, taps, applyConfig);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetHighFilter_UserDefined> Failed to set High Filter UserDefined : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetHighFilter_UserDefined> High Filter UserDefined Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Unlike the high-filter setters, this one does not enter the busy state, though it still
		/// clears and then sets MonitorTab.Flag.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetLowFilter(int channel, int[] taps, bool applyConfig = true)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetLowFilter(channel, taps, applyConfig);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetLowFilter> Failed to set Low Filter UserDefined : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetLowFilter> Low Filter UserDefined Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Uses the same bracketing as SetScale; applyConfig is forwarded, with true as the
		/// default.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetLaneSkew(int channel, double skew, bool applyConfig = true)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Setting Lane Skew...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetLaneSkew(channel, skew, applyConfig);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetLaneSkew> Failed to set Lane Skew : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetLaneSkew> Lane Skew Set successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Touches neither the busy state nor MonitorTab.Flag, and always passes true as the third
		/// argument.
		/// </summary>
		[AddToLog]
		public async Task<bool> SetWaveform(int channel, WaveformData data)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}
			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			await Task.Run(() => {
				status = Devices[ActiveDevice].SetWaveform(channel, data,true);
			});

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::SetWaveform> Failed to set Waveform : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::SetWaveform> Waveform Set successfully : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Blocks a thread-pool thread in the device's WaitForConfiguration with a fixed timeout of
		/// 80000. It logs nothing and returns only whether the call succeeded.
		/// </summary>
		[AddToLog]
		public async Task<bool> WaitForConfiguration()
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}
            AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			int timeout = 80000;
			await Task.Run(() => {
				status = Devices[ActiveDevice].WaitForConfiguration(timeout);
			});
			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Enables or disables one channel, then awaits WaitForConfiguration through the shared
		/// instance while the busy state is still on and MonitorTab.Flag is still false. The
		/// returned bool and the log reflect only the status from EnableChannel, not the wait.
		/// </summary>
		[AddToLog]
		public async Task<bool> ChangeChannelsState(int channel, bool enable)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}


			MainController.GetManager().EnterBusyState(true, "Initializing Channels...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			await Task.Run(() => {
				status = Devices[ActiveDevice].EnableChannel(channel, enable, true);
			});

			await DeviceManager.GetManager().WaitForConfiguration();

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::ChangeChannelsState> Failed to Initialize Channels : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::ChangeChannelsState> Channels Initialized successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Runs on the caller's thread with no busy state; temp is passed by ref to the device
		/// call.
		/// </summary>
		[AddToLog]
		public bool ReadTemperature(ref int temp)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}
			
			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			status = Devices[ActiveDevice].ReadTemperature(ref temp);

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::ReadTemperature> Failed to Read Temperature : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::ChangeChannelsState> Temperature Read successfully : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Queries the active device, not a given IP, behind the same connection guard as the
		/// setters. MethodBase.GetCurrentMethod supplies the method name in the log text.
		/// </summary>
		[AddToLog]
		public bool GetBoardInfo(ref BoardInfo info)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return false;
			}

			MainController.GetManager().EnterBusyState(true, "Getting info...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			status = Devices[ActiveDevice].GetInfo(ref info);

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Failed to Get Board Info : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Board info Fetched successfully : " + status);
			}

			MainController.GetManager().EnterBusyState(false, "");

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}

		/// <summary>
		/// Returns the raw status instead of a bool, with INVALID_HANDLE when no connected device
		/// is active. In that early return, min and max keep whatever the caller passed in.
		/// </summary>
		[AddToLog]
		public AWGMGR_STATUS GetAmplitudeLimits(int channel, ref double min, ref double max)
		{
			if (ActiveDevice == "" || !GetConnectionStatus())
			{
				return AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			}

			MainController.GetManager().EnterBusyState(true, "Getting Amplitude Limits...");

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			MainController.GetManager().MonitorTab.Flag = false;
			status = Devices[ActiveDevice].GetAmplitudeLimits(channel, ref min, ref max);

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::GetAmplitudeLimits> Failed to Get Amplitude Limits : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::GetSetScale> Amplitude Limits Fetched successfully : " + status);
			}

			MainController.GetManager().MonitorTab.Flag = true;
			MainController.GetManager().EnterBusyState(false, "");

			return status;
		}

		/// <summary>
		/// Needs only a selected device, not a true ConnectionStatus entry, so it still reaches the
		/// device object after Disconnect.
		/// </summary>
		[AddToLog]
		public bool GetConfiguration(ref ConfigurationSettings settings)
		{
			if (ActiveDevice == "")
			{
				return false;
			}

			AWGMGR_STATUS status = AWGMGR_STATUS.AWGMGR_STATUS_INVALID_HANDLE;
			status = Devices[ActiveDevice].GetActiveConfig(ref settings);

			if (status != AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS)
			{
				Logger.Exception("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Failed to Get Configuration : " + status);
			}
			else
			{
				Logger.Info("<" + GetType().Name + "::" + MethodBase.GetCurrentMethod().Name + "> Configuration Fetched successfully : " + status);
			}

			return status == AWGMGR_STATUS.AWGMGR_STATUS_SUCCESS;
		}


		/// <summary>
		/// Setting Mouse.OverrideCursor to null hands cursor choice back to each element's own
		/// Cursor property.
		/// </summary>
		[AddToLog]
		private void ChangeCursorState(bool IsWaiting)
		{
			if (IsWaiting)
			{
				Mouse.OverrideCursor = Cursors.Wait;
			}
			else
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Returns the instance created by the static field initializer, the same one
		/// ChangeChannelsState calls back into.
		/// </summary>
		[AddToLog]
		public static DeviceManager GetManager() => inst;
		
		public struct TxSettings
		{
			public mode mode;
			public pattern pattern;
			public modulation modulation;
			public filter filter;
			public int skew;
			public int scale;
			public bool enabled;
		}

		public enum mode
		{
			AWG,
			PRBS
		}

		/// <summary>
		/// Members take ordinals 0 to 11 in the order listed, so PRBS7 is 0 and PRBS47 is 11;
		/// reordering them changes any value stored or cast as a number.
		/// </summary>
		public enum pattern
		{
			PRBS7,
			PRBS9,
			PRBS11,
			PRBS15,
			PRBS20,
			PRBS23,
			PRBS29,
			PRBS31,
			PRBS35,
			PRBS39,
			PRBS41,
			PRBS47
		}

		public enum modulation
		{
			/// <summary>
			/// NRZ is 0 and PAM4 is 1, by declaration order.
			/// </summary>
			NRZ,
			PAM4
		}

		public enum filter
		{
			High,
			Low
		}
	}
}

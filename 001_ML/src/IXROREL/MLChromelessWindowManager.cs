/*
 * Keeps one process-wide registry of MLChromelessWindow objects keyed by window name, reached
 * through the lazily created Manager singleton. AddWindow registers a window and names it if it
 * has no name, RemoveWindow unregisters and closes it, and GetAllWindows and GetWindow read the
 * static map.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using ML;

namespace IXROREL
{
  #region MLChromelessWindowManager   
  //-----------------------------------------------------------------------
  /// <summary>
  /// MLChromelessWindowManager class to manage  a list of MLChromelessWindow objects.
  /// </summary>
  //-----------------------------------------------------------------------
  public sealed class MLChromelessWindowManager
  {

    /// <summary>
    /// Keyed by window.Name, so a name maps to at most one window.
    /// </summary>
    static Dictionary<string, MLChromelessWindow> chromelessWindowMap = new Dictionary<string, MLChromelessWindow>();

    static MLChromelessWindowManager inst = null;
    private static readonly object _lock = new object();

    //-----------------------------------------------------------------------
    /// <summary>
    /// Get singleton instance of MLChromelessWindowManager.
    /// </summary>
    //-----------------------------------------------------------------------
    public static MLChromelessWindowManager Manager
    {
      get
      {
        // The unlocked test skips the lock once the instance exists, and the second test inside
        // the lock keeps two threads that both saw null from each creating one.
        if (inst == null)
        {
          lock (_lock)
          {
            if (inst == null)
              inst = new MLChromelessWindowManager();
          }
        }
        return inst;
      }
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// Constructor for MLChromelessWindowManager class.
    /// </summary>
    //-----------------------------------------------------------------------
    MLChromelessWindowManager()
    {
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// Add a new window to list of managed MLChromelessWindow objects.
    /// </summary>
    //-----------------------------------------------------------------------
    internal void AddWindow(MLChromelessWindow window)
    {
      // A window whose name is already registered is ignored, not replaced.
      if (!chromelessWindowMap.ContainsKey(window.Name))
      {
        if (string.IsNullOrEmpty(window.Name))
        {
          // Stripping the dashes leaves the GUID's 32 hex digits after "Win_", giving a fresh key.
          window.Name = "Win_" + Guid.NewGuid().ToString().Replace("-", "");
        }
        chromelessWindowMap.Add(window.Name, window);
      }
    }

    internal void RemoveWindow(MLChromelessWindow window)
    {
      // Close runs only for registered windows, so an unknown window stays open.
      if(chromelessWindowMap.ContainsKey(window.Name))
      {
        chromelessWindowMap.Remove(window.Name);
        window.Close();
      }
    }

    public List<MLChromelessWindow> GetAllWindows()
    {
      if (chromelessWindowMap.Count > 0)
      {
        // Returns a new list, so callers can change it without touching the registry.
        return chromelessWindowMap.Select(p => p.Value).ToList<MLChromelessWindow>();
      }
      return new List<MLChromelessWindow>();

    }

    public MLChromelessWindow GetWindow(string name="")
    {
      if(chromelessWindowMap.Count > 0)
      {
        // Exact, case-sensitive key match; null when no window has that name.
        return chromelessWindowMap.Where(p => p.Key == name).Select(p => p.Value).FirstOrDefault();
      }
      return null;
    }
  }
  #endregion
}

/*
 * Starts the WPF application with a splash window that is replaced by the main window after a
 * fixed delay. Exceptions from the dispatcher, unobserved tasks and the application domain go into
 * an append-only text log under the user's roaming application data folder. The constructor
 * registers the handlers and sets the shared static LogFilePath that every file writer appends to.
 * Each method other than the constructor first finds its own MethodBase by reflection, initialises
 * the last AddToLogAttribute on it, and calls OnEntry. It then calls OnExit on normal return, or
 * OnException followed by a rethrow. LogError writes through ExceptionLog and then to
 * Logger.Exception.
 */
using MLFrameWork;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Vision
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Splash time in milliseconds; startup subtracts 3000 from it, so the background task
        /// waits 3000 ms before building the main window.
        /// </summary>
        private const int min_spl_time = 6000;
        /// <summary>
        /// Full path of the exception log, shared by all file writers. It stays empty until the
        /// constructor builds it, and stays empty if creating the directory throws; File.AppendText
        /// then rejects the path and ExceptionLog falls back to Logger.Exception.
        /// </summary>
        public static string LogFilePath = "";

        [AddToLog()]
        protected override void OnStartup(StartupEventArgs e)
        {
            // Looks up this overload by name and exact parameter list, so this signature must
            // match the declaration; otherwise GetMethod returns null and the attribute lookup
            // throws before startup begins.
            MethodBase method = typeof(App).GetMethod("OnStartup", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(StartupEventArgs) }, null);
            // Last() picks the final AddToLog attribute and throws if none is present, so removing
            // the attribute from the method breaks it.
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { e });
            aspect.OnEntry();
            try
            {
                try
                {
                    base.OnStartup(e);
                    // The splash becomes MainWindow first, so the application has an open main
                    // window while the real one is still being built.
                    SplashScreenn splashScreen = new SplashScreenn();
                    this.MainWindow = splashScreen;
                    splashScreen.ChangeBusyState(true);
                    splashScreen.Show();
                    // The delay runs on a thread-pool task so the UI thread stays free to render
                    // the splash, and OnStartup returns right away.
                    Task.Factory.StartNew(delegate
                    {
                        System.Threading.Thread.Sleep(min_spl_time-3000);
                        // WPF windows must be created and shown on the dispatcher thread, so the
                        // window swap is marshalled back with Invoke.
                        this.Dispatcher.Invoke(delegate
                        {
                            // The wait cursor covers the MainWindow constructor, which runs
                            // synchronously on the UI thread, and is cleared once the swap is
                            // done.
                            Mouse.OverrideCursor = Cursors.Wait;
                            MainWindow mainWindow = new MainWindow();
                            splashScreen.ChangeBusyState(false);
                            // The main window is assigned and shown before the splash closes, so a
                            // window is open at every moment and the splash is no longer
                            // MainWindow when it closes. Closing the splash first could end the
                            // application under WPF's window-based shutdown modes.
                            this.MainWindow = mainWindow;
                            mainWindow.Show();
                            splashScreen.Close();
                            Mouse.OverrideCursor = null;
                        });
                    });
                }
                catch (Exception ex)
                {
                    // This catch covers only the synchronous part of startup; the task body runs
                    // later and is outside it. No window is left open, so the application ends.
                    LogError(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    Shutdown();
                }
            {
                    // Runs after normal completion, including when the inner catch has already
                    // logged a failure and requested shutdown.
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    // Reports the failure to the attribute, then rethrows with the original stack
                    // trace kept.
                    aspect.OnException(exception);
                    throw;
                }
            }
        }


        public App()
        {
            try
            {
                // The handlers are attached first, so exceptions raised while setting up the log
                // directory and during startup can already reach them.
                this.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException); // handle dispatcher thread exceptions
                TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException); // handle task thread exception
                // FirstChanceException fires for every exception thrown in the domain, before any
                // catch block runs, including exceptions that are caught later.
                AppDomain.CurrentDomain.FirstChanceException += new EventHandler<FirstChanceExceptionEventArgs>(CurrentDomain_FirstChanceException);
                AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);// Handle non-UI exceptions by using this event handler
                // The trailing backslash lets the file name be appended directly when LogFilePath
                // is built.
                string logDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ML AWG" + @"\Log\";
                try
                {

                    // Directory.CreateDirectory also creates any missing parent folders, such as
                    // the ML AWG folder itself.
                    if (!Directory.Exists(logDir))
                        Directory.CreateDirectory(logDir);


                    LogFilePath = logDir + @"Exceptions" + ".Log";


                }
                catch (Exception e)
                {
                    // LogFilePath is still empty at this point, so this record reaches
                    // Logger.Exception rather than the file.
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, e);
                }
            }
            catch (Exception e)
            {
                // Covers failures while attaching the handlers; the log path is still empty here
                // as well.
                LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        /// <summary>
        /// Handles all the exception and write it in log file
        /// </summary>
        [AddToLog()]
        public static void ExceptionLog(string className, string functionName, Exception e)
        {
            // Finds the public static overload with the default binding flags; Init gets a null
            // instance because the method is static.
            MethodBase method = typeof(App).GetMethod("ExceptionLog", new Type[] { typeof(string), typeof(string), typeof(Exception) });
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(null, method, new object[] { className, functionName, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    // Builds an entry tagged ID 0 with the local time in the culture's full
                    // date/time pattern ("F"), the caller-supplied class and function names, and
                    // the type TargetSite was reflected from.
                    string log = "[" + dt.ToString("F") + "] [ID = 0] [Class = " + className + "] [Function = " + functionName + "] [Reason = " + $"{e.TargetSite.ReflectedType.FullName}" + " ;  ";
                    log = log + e.Message + "]";
                    // A null InnerException concatenates as an empty string, which gives "[Inner:
                    // ]".
                    log = log + "\n[Inner: " + e.InnerException + "]";
                    // e.ToString() adds the exception type, message, inner exceptions and stack
                    // trace.
                    log = log + "\n[Exception: " + e.ToString() + "]";
                    // AppendText creates the file when it is missing, and the using block closes
                    // it after each entry, so no handle is held between entries.
                    using (StreamWriter w = File.AppendText(LogFilePath))
                    {
                        w.WriteLine(log);
                    }
                }
                catch (Exception ex)
                {
                    // Fallback when building the entry or writing the file fails. The message
                    // reported is the one from that failure, while the class and function names
                    // are those of the original caller.
                    Logger.Exception("<" + className + "::" + functionName + ">" + ex.Message);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        public static void LogError(string className, string functionName, Exception ex)
        {
            MethodBase method = typeof(App).GetMethod("LogError", new Type[] { typeof(string), typeof(string), typeof(Exception) });
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(null, method, new object[] { className, functionName, ex });
            aspect.OnEntry();
            try
            {
                // Writes to the file first, then to Logger. A failure while writing the file is
                // caught inside ExceptionLog, so Logger.Exception here still runs.
                ExceptionLog(className, functionName, ex);
                Logger.Exception("<" + className + "::" + functionName + ">" + ex.Message);
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            MethodBase method = typeof(App).GetMethod("CurrentDomain_FirstChanceException", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(FirstChanceExceptionEventArgs) }, null);
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { sender, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    // Builds an entry tagged ID 1 from the type TargetSite was reflected from,
                    // followed by the exception message.
                    string log = "[" + dt.ToString("F") + "] [ID = 1] [Method = " + e.Exception.TargetSite.ReflectedType.FullName + "]" + "    :    ";
                    log += e.Exception.Message;
                }
                catch (Exception ex)
                {
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MethodBase method = typeof(App).GetMethod("App_DispatcherUnhandledException", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(DispatcherUnhandledExceptionEventArgs) }, null);
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { sender, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    // An entry tagged ID 2 holds only the time and the message, without the stack
                    // trace.
                    string log = "[" + dt.ToString("F") + "] [ID = 2]" + "    :    ";
                    log += e.Exception.Message;
                    using (StreamWriter w = File.AppendText(LogFilePath))
                    {
                        w.WriteLine(log);
                    }
                    // Handled is set only after the write succeeds; if the write throws, the
                    // exception stays unhandled and the failure goes through LogError.
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MethodBase method = typeof(App).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(UnhandledExceptionEventArgs) }, null);
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { sender, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    string log = "[" + dt.ToString("F") + "] [ID = 3]" + "    :    ";
                    // ExceptionObject is typed as object and need not be an Exception, so ToString
                    // is used; for an Exception this includes the stack trace.
                    log += e.ExceptionObject.ToString();
                    using (StreamWriter w = File.AppendText(LogFilePath))
                    {
                        w.WriteLine(log);
                    }
                    // IsTerminating is true when the runtime will end the process after this
                    // handler returns, so a second ID 3 entry records the shutdown.
                    if (e.IsTerminating)
                    {
                        DateTime dt2 = DateTime.Now;
                        string log2 = "[" + dt2.ToString("F") + "] [ID = 3]" + "    :    ";
                        log2 += "Application is about to close!";
                        using (StreamWriter w = File.AppendText(LogFilePath))
                        {
                            w.WriteLine(log2);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            MethodBase method = typeof(App).GetMethod("TaskScheduler_UnobservedTaskException", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(UnobservedTaskExceptionEventArgs) }, null);
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { sender, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    string log = "[" + dt.ToString("F") + "] [ID = 4]" + "    :    ";
                    // ID 4 entries record only the message of the aggregate exception carried by
                    // the task.
                    log += e.Exception.Message;
                    using (StreamWriter w = File.AppendText(LogFilePath))
                    {
                        w.WriteLine(log);
                    }
                    // SetObserved stops the runtime from escalating the unobserved exception. It
                    // is skipped when the write above throws.
                    e.SetObserved();
                }
                catch (Exception ex)
                {
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }

        [AddToLog()]
        void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MethodBase method = typeof(App).GetMethod("OnDispatcherUnhandledException", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(DispatcherUnhandledExceptionEventArgs) }, null);
            AddToLogAttribute aspect = (AddToLogAttribute)System.Attribute.GetCustomAttributes(method, typeof(AddToLogAttribute)).Last();
            aspect.Init(this, method, new object[] { sender, e });
            aspect.OnEntry();
            try
            {
                try
                {
                    // Marking the exception handled keeps the dispatcher processing messages
                    // instead of letting the exception end the application; this handler writes no
                    // log entry.
                    e.Handled = true;

                }
                catch (Exception ex)
                {
                    LogError(this.GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
                }
            {
                    aspect.OnExit();
                    {
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
            {
                    aspect.OnException(exception);
                    throw;
                }
            }
        }
    }
}

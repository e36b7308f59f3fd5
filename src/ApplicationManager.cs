/*
 * Keeps one cached application object per ApplicationType name for the whole process, building
 * each one lazily on first request. The static constructor creates the single instance between two
 * SingletonRegistry state updates. GetApplication looks up the type's name in a dictionary; on a
 * miss it has CreateNewApplication build the concrete class, calls Initialise on it and stores it.
 * Every access to the dictionary is guarded by a lock on the dictionary itself. Dispose disposes
 * each cached application that implements IDisposable and then empties the cache.
 */
using System;
using System.Collections.Generic;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Applications.Radar;
using Torrimex.Navsuite.Applications.Instrument;
using Torrimex.Navsuite.Applications.Sounder;
using Torrimex.Navsuite.Applications.Chart;
using Torrimex.Navsuite.Applications.Chart3D;
using Torrimex.Navsuite.Applications.Dialog;
using Torrimex.Navsuite.Applications.Highway;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Applications.Help;
using Torrimex.Navsuite.Applications.USBCamera;
using Torrimex.Navsuite.Applications.Entertainment;
using Torrimex.Navsuite.Applications.AXISCamera;
using Torrimex.Navsuite.Applications.Weather;
using Torrimex.Navsuite.Applications.Position;
using System.Reflection;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.Logging;
using Torrimex.Navsuite.TraceLoggingFilters;

namespace Torrimex.Navsuite
{
    /// <summary>
    /// Singleton ApplicationManager
    /// </summary>
    public class ApplicationManager : IDisposable
    {
        #region Logging Fields
        public static TraceLogFilter TraceLogFilter = TraceLogFilters.ApplicationManager;
        #endregion

        #region Singleton Members

        private static ApplicationManager _Instance;

        /// <summary>
        /// Runs once, before the type is first used. The registry is told initialisation has begun
        /// before the private constructor runs, and is told it is complete only after _Instance is
        /// assigned.
        /// </summary>
        static ApplicationManager()
        {
            SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType, InstantiationState.StaticInitializing);
            _Instance = new ApplicationManager();
            SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType, InstantiationState.StaticInitializationComplete);
        }

        public static ApplicationManager Instance
        {
            // DebuggerStepThrough makes the debugger step over this getter instead of into it.
            [System.Diagnostics.DebuggerStepThrough]
            get { return _Instance; }
        }

        private ApplicationManager() { }
        #endregion 

        /// <summary>
        /// Cache keyed by ApplicationType.ToString(). It is also the lock object for every method
        /// that reads or changes it.
        /// </summary>
        private Dictionary<string, ApplicationBase> myApplications = new Dictionary<string, ApplicationBase>();
        
        public ApplicationBase GetApplication(ApplicationType AppType)
        {
            lock (myApplications)
            {
                TraceLogFilter.WriteLine(System.Diagnostics.TraceLevel.Info,"In GetApplication, getting a {0}", AppType);

                string name = AppType.ToString(); 
 
                // Initialise runs before the entry is stored. If creation or Initialise throws,
                // nothing is cached, and the next call for that type starts again from scratch.
                if (!myApplications.ContainsKey(name))
                {
                    ApplicationBase MyApp = CreateNewApplication(AppType);
                    TraceLogFilter.WriteLine(System.Diagnostics.TraceLevel.Info,"In GetApplication, we just created a {0}", AppType); 


                    MyApp.Initialise();
                    myApplications[name] = MyApp;
                }

                return myApplications[name];
            }
        }

        /// <summary>
        /// Called with the lock already held by GetApplication. C# locks are re-entrant on the same
        /// thread, so the nested lock does not block.
        /// </summary>
        private ApplicationBase CreateNewApplication(ApplicationType AppType)
        {
            lock (myApplications)
            {
                switch (AppType)
                {
                    case ApplicationType.Chart: return new ChartApp();
                    case ApplicationType.Sounder: return new SounderApplication();
                    // MusicPlayer, Radio and Print also produce an EntertainmentApplication.
                    // Because the cache is keyed by type name, each gets its own instance; for
                    // example, MusicPlayer and Radio are stored separately under "MusicPlayer" and
                    // "Radio".
                    case ApplicationType.Entertainment: return new EntertainmentApplication();
                    case ApplicationType.MusicPlayer: return new EntertainmentApplication();
                    case ApplicationType.Radio: return new EntertainmentApplication();
                    case ApplicationType.Print: return new EntertainmentApplication();
                    case ApplicationType.Radar: return new RadarApplication();
                    case ApplicationType.USBCamera: return new USBCameraApplication();
                    case ApplicationType.AxisCamera: return new AXISCameraApplication();
                    case ApplicationType.Dialog: return new DialogApplication();
                    case ApplicationType.Help: return new HelpApplication();
                    case ApplicationType.Instrument: return new InstrumentApplication();
                    case ApplicationType.Chart3D: return new Chart3DApp();
                    case ApplicationType.Highway: return new HighwayApplication();
                    case ApplicationType.ChartCanvas: return new PositionApplication();
                    case ApplicationType.Weather: return new WeatherApplication();
                    // Any ApplicationType value without a case here fails with an
                    // ApplicationException that names it.
                    default: throw new ApplicationException("Unknown Application Type...., don't know about an " + AppType.ToString());
                }
            }
        }

        #region Public members
        public void Dispose()
        {
            // Do NOT remove
            Dispose(true);
        }
        #endregion

        #region Protected members
        //Although this brings no benefit here, it is necessary so that a derived
        //class can supply addition behaviour for dispose.
        protected void Dispose(bool appCall)
        {
            // The registry is marked even when appCall is false; only the disposal of cached
            // applications depends on appCall.
            SingletonRegistry.SetInstantiationState(MethodBase.GetCurrentMethod().DeclaringType, InstantiationState.DisposeBegun);
            if (appCall == true)
            {
                lock (myApplications)
                {
                    foreach (ApplicationBase
                        app in myApplications.Values)
                    {
                        // Only applications that implement IDisposable are disposed; the others
                        // are just dropped from the cache.
                        IDisposable disposableComponent = app as IDisposable;

                        if (disposableComponent != null)
                        {
                            disposableComponent.Dispose();
                        }
                    }

                    // After clearing, a later GetApplication builds and initialises a fresh
                    // instance instead of returning a disposed one.
                    myApplications.Clear();
                }
            }
        }
        #endregion
    }
}

/*
 * Routes logging, value watching and debug control-panel queries through static strategy objects
 * that other code can plug in at run time. Logging starts with a UnityLogger that writes to the
 * engine console. The control panel starts with a VoidControlPanel that answers every query with
 * its default. Registering another logger, or a second panel, swaps in a Multi wrapper that holds
 * the earlier one and the new one. The wrapper fans each call out to every member, and logs and
 * then skips any exception a member throws. The static Log, WatchValue and Query methods forward
 * to whichever strategy is current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/**
 * Debug utilities
 */
public class DebugUtil {

    /**
     * Interface to print debug message
     */ 
    public interface ILogger
    {
        void Log(LogLevel level, string message);
        /// <summary>
        /// Reports a named value. Each implementation decides how to show it, and UnityLogger
        /// ignores it.
        /// </summary>
        void WatchValue(string key, object value);
    }

    public interface ICommandProcessor
    {
        void RegisterCommand(string cmd, System.Action callback);
        void ClearCommand(string cmd);

        void CallCommand(string cmd, string[] args);
    }

    /**
     * Control Panel
     */ 
    public interface IControlPanel
    {
        /// <summary>
        /// MultiControlPanel treats true from any one panel as pressed.
        /// </summary>
        bool QueryButton(string label);
        void RegisterButton(string label, Action callback);
        void CancelButton(string label);

        /// <summary>
        /// Returns the chosen index. Returning selected unchanged means no choice was made, and
        /// MultiControlPanel relies on this to take the first panel that changed it.
        /// </summary>
        int QueryOption(string label, string[] list, int selected);
    }

    #region private members

    /// <summary>
    /// Starts as the engine logger, so messages reach the console before anything registers.
    /// RegisterLogger compares it against s_voidLogger to decide whether to replace it or wrap it.
    /// </summary>
    static ILogger s_logger = new UnityLogger();
    /// <summary>
    /// Created the first time wrapping is needed and then reused, so later registrations append to
    /// it.
    /// </summary>
    static MultiLogger s_multiLogger;
    static VoidLogger s_voidLogger = new VoidLogger();

    static VoidControlPanel s_voidControlPanel = new VoidControlPanel();
    /// <summary>
    /// Starts as the void panel, so queries return defaults. RegisterControlPanel replaces it
    /// outright only while it is still the void panel.
    /// </summary>
    static IControlPanel s_controlPanel = s_voidControlPanel;
    static MultiControlPanel s_multiControlPanel;

    static ICommandProcessor s_cmdProcessor;

    #endregion

    #region public strategy
    public static void RegisterLogger(ILogger logger)
    {
        // s_logger is never set to s_voidLogger in this class. With the initial UnityLogger this
        // branch is skipped, and the engine logger is kept inside the MultiLogger.
        if( s_logger == s_voidLogger )
        {
            s_logger = logger;
        }else{
            if( s_multiLogger == null )
            {
                s_multiLogger = new MultiLogger();
                // The current logger is registered first, so it keeps receiving messages ahead of
                // the new ones.
                s_multiLogger.Register(s_logger);
                s_logger = s_multiLogger;
            }

            s_multiLogger.Register(logger);
        }
    }

    public static void RegisterControlPanel(IControlPanel panel)
    {
        // The first panel replaces the void panel outright. A second one triggers wrapping:
        // registering A and then B leaves a MultiControlPanel holding A and B.
        if( s_controlPanel == s_voidControlPanel )
        {
            s_controlPanel = panel;
        }else{
            if( s_multiControlPanel == null )
            {
                s_multiControlPanel = new MultiControlPanel();
                s_multiControlPanel.Register(s_controlPanel);
                s_controlPanel = s_multiControlPanel;
            }

            s_multiControlPanel.Register(panel);
        }
    }

    #endregion

    #region Compile compatiable interfaces

    public static void Log(string message)
    {
        s_logger.Log(LogLevel.Info, message);
    }
    
    public static void Log(LogLevel level, string message)
    {
		s_logger.Log(level, message);
    }

    public static void LogInfo(string message)
    {
        s_logger.Log(LogLevel.Info, message);
    }
    
    public static void LogWarning(string message)
    {
        s_logger.Log(LogLevel.Warning, message);
    }

    public static void LogError(string message)
    {
        s_logger.Log(LogLevel.Error,message);
    }

    public static void LogError(Exception ex)
    {
        // The message and the stack trace are joined with CRLF into one error entry.
        s_logger.Log(LogLevel.Error, ex.Message+"\r\n"+ ex.StackTrace);
    }


    public static void WatchValue(string key, object value)
    {
        s_logger.WatchValue(key, value);
    }

    public static bool QueryButton(string label)
    {
        return s_controlPanel.QueryButton(label);
    }
    
    public static void RegisterButton(string label, Action callback)
    {
        s_controlPanel.RegisterButton(label, callback);
    }
    
    public static void CancelButton(string label)
    {
        s_controlPanel.CancelButton(label);
    }

    public static int QueryOption(string label, string[] options, int selected)
    {
        return s_controlPanel.QueryOption(label, options, selected);
    }

    /// <summary>
    /// The option index is the position of the value in Enum.GetValues, which lists the values in
    /// the order of Enum.GetNames. A non-enum T returns selected unchanged.
    /// </summary>
    public static T QueryOptionEnum<T>(string label, T selected) where T : struct, IComparable, IConvertible, IFormattable
    {
        Type t = typeof(T);
        if( t.IsEnum )
        {
            Array values = Enum.GetValues(t);
            // Array.IndexOf gives -1 if selected is not among the values, and that -1 is passed to
            // the panel as the selected index.
            int idx = Array.IndexOf(values, selected);
            int ret = s_controlPanel.QueryOption( label, Enum.GetNames(t), idx );
            // The returned index is used directly on values, so a panel must return an index
            // within the names list.
            return (T)values.GetValue(ret);
        }
        else
        {
            return selected;
        }
    }

    #endregion

    #region Utility classes

    /**
     * Default enginee logger
     */ 
    class UnityLogger : ILogger
    {
        public void Log(LogLevel level, string message)
        {
			// Levels other than Info, Warning and Error print nothing.
			switch ( level )
			{
			    case LogLevel.Info :
			        Debug.Log( message);
			        break;
			    
			    case LogLevel.Warning :
			        Debug.LogWarning( message);
			        break;
			    
			    case LogLevel.Error :
			        Debug.LogError( message);
			        break;
			}
        }

        /// <summary>
        /// The engine logger drops watched values.
        /// </summary>
        public void WatchValue(string key, object value)
        {
        
        }
    }

    /**
     * Multi Loggers
     */ 
    class MultiLogger : ILogger
    {
        List<ILogger> m_loggers = new List<ILogger>();

        public void Register(ILogger logger)
        {
            m_loggers.Add(logger);
        }

        public void Clear()
        {
            m_loggers.Clear();
        }

        public void Log(LogLevel level, string message)
        {
            foreach(ILogger logger in m_loggers)
            {
            	// Each logger is guarded separately, so one that throws does not stop the rest.
            	// The exception goes straight to the engine console, not back through s_logger.
            	try{
                logger.Log(level, message);
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }
        }

        public void WatchValue(string key, object value)
        {
            foreach(ILogger logger in m_loggers)
            {
            	try{
                	logger.WatchValue(key, value);
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }
        }
    }

    /**
     * MAI Logger: True null object
     */ 
    class VoidLogger : ILogger
    {
        public void Log(LogLevel level, string message)
        {
        
        }

        public void WatchValue(string key, object value)
        {

        }
    }

    /**
     * Multipe Control Panels
     */ 
    class MultiControlPanel : IControlPanel
    {
        List<IControlPanel> m_panel = new List<IControlPanel>();
        
        public void Register(IControlPanel panel)
        {
            m_panel.Add(panel);
        }
        
        public void Clear()
        {
            m_panel.Clear();
        }

        public bool QueryButton(string label)
        {
            // Stops at the first panel that reports true, so later panels are not asked about that
            // label in that call.
            foreach(IControlPanel panel in m_panel)
            {
            	try{
            		bool ret = panel.QueryButton(label);
            		if(ret )
            		{
            			return true;
            		}
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }

            return false;
        }

        public void RegisterButton(string label, Action callback)
        {
            foreach(IControlPanel panel in m_panel)
            {
            	try{
            		panel.RegisterButton(label, callback);
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }
        }

        public void CancelButton(string label)
        {
            foreach(IControlPanel panel in m_panel)
            {
            	try{
            		panel.CancelButton(label);
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }
        }

        public int QueryOption(string label, string[] list, int selected)
        {
            foreach(IControlPanel panel in m_panel)
            {
            	try{
            		int ret = panel.QueryOption(label, list, selected);
            		// A panel that returns selected unchanged counts as no answer. For example,
            		// with selected 2, panels answering 2 and then 0 give 0.
            		if( ret != selected )
            		{
            			return ret;
            		}
            	}catch(System.Exception ex)
            	{
            		Debug.LogException( ex );
            	}
            }

            // If no panel changes the selection, or every panel throws, the original index stands.
            return selected;
        }
    }

    /**
     * NAI ControlPanel
     */ 
    class VoidControlPanel : IControlPanel
    {
        public bool QueryButton(string label)
        {
            return false;
        }

        public void RegisterButton(string label, Action callback)
        {
            // Logs straight to the engine console, so a button registered while no panel exists
            // still shows up.
            Debug.Log("RegisterButton:" + label +" send to the void.");
        }
        
        public void CancelButton(string label)
        {
        }

        public int QueryOption(string label, string[] list, int selected)
        {
            return selected;
        }
    }

    

    #endregion
}

/*
 * Wraps a native key-code library and caches the user's registration name and code, which persist
 * under a per-program key in the current user's registry hive. The keyName and keyCode getters
 * read the registry once and keep the result. The setters update the cache and write the value
 * back, creating the key if needed. isRegisterVersion initializes the native engine with a fixed
 * product ID and then asks it to verify a name and code pair. gIsRegisterCache is a plain flag
 * that the class only stores.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace HTML5VideoPlayer
{
    internal class CallKeyCodeDLL
    {

        #region 函数
        private const int cstProductID = 8;
        private static Boolean _alreadyInitKeyCodeEngine = false;
        private static Boolean _gIsRegisterCache = false;
        private static String _keyName = null;
        private static String _keyCode = null;

        /// <summary>
        /// Both native functions are bound by export ordinal rather than by name, with strings
        /// marshalled as ANSI and the cdecl calling convention.
        /// </summary>
        [DllImport("KeyCodeDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "#2")]
        private static extern void funcDLLInitEngine(Int32 productID, String strAux);

        [DllImport("KeyCodeDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, EntryPoint = "#1")]
        private static extern Int32 funcDLLVerifyKeyCode(String strUserName, String strKeyCode);
        #endregion

        #region  access
        public static String keyName
        {
            get
            {
                try
                {
                    // The registry is read only while the cache is empty; once the cache is set,
                    // including to the fallback below, later calls return the cached value.
                    if (_keyName == null)
                    {
                        String registryPath = "Software\\Tormetia\\" + Project.CST_PROGRAM_NAME;
                        RegistryKey registry = Registry.CurrentUser.OpenSubKey(registryPath, false);
                        if (registry != null)
                        {
                            _keyName = registry.GetValue("KeyName") as String;
                        }
                    }
                }
                catch { }
                finally
                {
                    // Runs even when the registry read throws or the key or value is missing, so
                    // the getter never returns null. The fallback text is then cached, and the
                    // registry is not read again.
                    if (_keyName == null)
                    {
                        _keyName = "Unregistered Version";
                    }
                }
                return _keyName;
            }
            set
            {
                try
                {
                    _keyName = value;
                    String registryPath = "Software\\Tormetia\\" + Project.CST_PROGRAM_NAME;
                    // The cache is updated before the registry write, so if opening or writing
                    // fails, the exception is swallowed and the new value still holds for this
                    // process.
                    RegistryKey registry = Registry.CurrentUser.OpenSubKey(registryPath, true);
                    if (registry == null)
                    {
                        registry = Registry.CurrentUser.CreateSubKey(registryPath);
                    }
                    if (registry != null)
                    {
                        registry.SetValue("KeyName", _keyName);
                    }
                }
                catch { }
            }
        }
        public static String keyCode
        {
            get
            {
                try
                {
                    if (_keyCode == null)
                    {
                        String registryPath = "Software\\Tormetia\\" + Project.CST_PROGRAM_NAME;
                        RegistryKey registry = Registry.CurrentUser.OpenSubKey(registryPath, false);
                        if (registry != null)
                        {
                            _keyCode = registry.GetValue("KeyCode") as String;
                        }
                    }
                }
                catch { }
                finally
                {
                    // Same fallback as keyName: a missing or unreadable value yields the fixed
                    // unregistered text rather than null.
                    if (_keyCode == null)
                    {
                        _keyCode = "Unregistered Version";
                    }
                }
                return _keyCode;
            }

            set
            {
                try
                {
                    _keyCode = value;
                    String registryPath = "Software\\Tormetia\\" + Project.CST_PROGRAM_NAME;
                    RegistryKey registry = Registry.CurrentUser.OpenSubKey(registryPath, true);
                    if (registry == null)
                    {
                        registry = Registry.CurrentUser.CreateSubKey(registryPath);
                    }
                    if (registry != null)
                    {
                        registry.SetValue("KeyCode", _keyCode);
                    }
                }
                catch { }
            }
        }
        public static Boolean gIsRegisterCache
        {
            get
            {
                return _gIsRegisterCache;
            }
            set
            {
                _gIsRegisterCache = value;
            }
        }
        #endregion

        #region  methods
        private static void makeSureEngineInit()
        {
            funcDLLInitEngine(cstProductID, "YOUR_KEYCODE_ENGINE_KEY");
            _alreadyInitKeyCodeEngine = true;
        }

        public static Boolean isRegisterVersion(String userName, String keyCode)
        {
            makeSureEngineInit();
            Int32 ret = funcDLLVerifyKeyCode(userName, keyCode);
            // Any positive result from the native check counts as registered; zero or a negative
            // value means the pair was rejected.
            return (ret > 0);
        }
        #endregion
    }
}

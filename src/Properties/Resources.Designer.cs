namespace JALLEZA.Properties
{
    /// <summary>
    /// Strongly typed access to the strings of Resources.resx
    /// </summary>
    internal class Resources
    {
        /// <summary>Resource manager of this class's strings</summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Resource manager of this class's strings
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("JALLEZA.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Program title</summary>
        internal static string msg000
        {
            get { return ResourceManager.GetString("msg000"); }
        }

        /// <summary>The item data file was not found</summary>
        internal static string msg014
        {
            get { return ResourceManager.GetString("msg014"); }
        }

        /// <summary>The unit is under key operation</summary>
        internal static string msg039
        {
            get { return ResourceManager.GetString("msg039"); }
        }

        /// <summary>Unit text of CF 6</summary>
        internal static string tani011
        {
            get { return ResourceManager.GetString("tani011"); }
        }

        /// <summary>Cancel</summary>
        internal static string SettingName_002_button1
        {
            get { return ResourceManager.GetString("SettingName_002_button1"); }
        }

        /// <summary>Search dialog: the search is under way</summary>
        internal static string SubDisp_Search_Label3
        {
            get { return ResourceManager.GetString("SubDisp_Search_Label3"); }
        }

        /// <summary>Search dialog: Cancel stops the search</summary>
        internal static string SubDisp_Search_Label4
        {
            get { return ResourceManager.GetString("SubDisp_Search_Label4"); }
        }
    }
}

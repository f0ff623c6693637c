namespace RenveLor.Core.Models
{
    /// <summary>Error code used in this app. </summary>
    public enum ErrorCode
    {
        ///<summary>Failed to open design file</summary>
        E00001,
        ///<summary>Failed to load FCM file</summary>
        E00002,
        ///<summary>Failed to open supported file</summary>
        E00003,
        ///<summary>Failed to open Jedge+ file</summary>
        E00004,
        ///<summary>Failed to save FCM file</summary>
        E00005,
        ///<summary>Failed to save Jedge+ file</summary>
        E00006,
        ///<summary>Blank design file cannot be saved</summary>
        E00007,
        ///<summary>Object type unknown</summary>
        E00008,
        ///<summary>Failed to import image</summary>
        E00009,
        ///<summary>ImageServiceDll not found</summary>
        E00010,
        ///<summary>Failed to cancel</summary>
        E00011,
        ///<summary>No password inputted</summary>
        E00020,

        ///<summary>Y-axis count value format error</summary>
        E01001,
        ///<summary>X-axis count value format error</summary>
        E01002,
        ///<summary>X-axis movement amount format error</summary>
        E01003,
        ///<summary>Y-axis movement amount format error</summary>
        E01004,
        ///<summary>Mat positioning value format error</summary>
        E01005,
        ///<summary>Cell size value format error</summary>
        E01006,

        ///<summary>Vertical width format error</summary>
        E02001,
        ///<summary>Lateral width format error</summary>
        E02002,
        ///<summary>Distance format error</summary>
        E02003,
        ///<summary>Rotation format error</summary>
        E02004,
        ///<summary>Value exceeded range E02002</summary>
        E02005,
        /// <summary>
        /// Members take implicit values counting up from zero in declaration order. Inserting,
        /// removing or moving a member renumbers every member after it, so any integer that was
        /// stored or cast from an ErrorCode then names a different code. E02006 has its text from
        /// MESSAGE_BODY_E02006.
        /// </summary>
        E02006,

        ///<summary>Height format error</summary>
        E03001,
        ///<summary>Width format error</summary>
        E03002,
        ///<summary>Value exceeded range E03002</summary>
        E03003,
        ///<summary>X-axis format error</summary>
        E03004,
        ///<summary>Y-axis format error</summary>
        E03005,
        E03006,

        ///<summary>Initial load failed</summary>
        E10001,
        ///<summary>Mat optimization failed</summary>
        E10002,
        ///<summary>Failed to find export destination</summary>
        E10003,
        ///<summary>Canvas’s X-axis/Y-axis cell count are both 0</summary>
        E10004,
        ///<summary>Failed to display SVG file</summary> Text in sticker mode
        E10005,
        ///<summary>Text/Base64 error in PNG files</summary> Image in sticker mode
        E10006,
        ///<summary>Job creation failed</summary>
        E10007,
        ///<summary>Web connection failed</summary>
        E10008,
        ///<summary>Refer to manual</summary>  
        E10009,
        ///<summary>Refer to manual</summary>
        E10010,

        ///<summary>Duplication occurs in estimated order # and name</summary> For upgrade setting
        E10100,
        ///<summary>More than one FCM-E file exists in the Exceptional FCM file destination folder</summary>
        E10101,
        ///<summary>Failed to upgrade</summary>
        E10102,
        ///<summary>Upgrade set file error</summary>
        E10103,
        ///<summary>XSD schema error</summary> Refer to manual
        E10104,
        ///<summary>FCM-E file error</summary>
        E10105,



        ///<summary>Drive mode cannot operate on Layer dialog </summary>
        E11001,
        ///<summary>Drive mode cannot operate on Edit controls </summary>
        E11002,
        ///<summary>In bitmap drag, set error</summary>
        E11003,
        ///<summary>Area is smaller than cell size</summary>
        E11005,
        ///<summary>Grouping cannot be done in sticker mode</summary>
        E11006,
        ///<summary>The path already has a rhinestone on it</summary>
        E11008,
        ///<summary>Grouping cannot be done on a file opened with a different app</summary>
        E11009,

        ///<summary>Already connected in Jedge+</summary>
        E12001,
        ///<summary>Conflict between software switch and USB connector</summary>
        E12002,
        ///<summary>USB connector disconnected</summary> Failed to detect USB connector
        E12003,
        ///<summary>Duplicate Mat State value</summary>
        E12004,
        ///<summary>Blank area is smaller than cell size</summary>
        E12006,
        ///<summary>An error occurred in CMIR queue job</summary>
        E12007,
        ///<summary>No jobs in CMIR queue</summary>
        E12008,

        ///<summary>Printer not found</summary>
        E80001,
        ///<summary>The file should be fcm</summary> Failed to open because incorrect file format
        E80002,
        ///<summary>Invalid job</summary>
        E80003,
        ///<summary>There are other jobs in progress</summary>
        E80004,

        ///<summary>Paste in path of other objects failed</summary> Failed to paste some of the control points
        E90001,
        ///<summary>Failed to export FCM file</summary>
        E90002,
        ///<summary>File exceeds a certain range</summary>
        E90003,
        ///<summary>Failed to connect to server</summary>
        E90004,
        ///<summary>Cannot open more than one design file</summary>
        E91001,
        /// <summary>No space in destination </summary>
        E91002,
        ///<summary>Failed to create cache destination folder. Delete unneeded files </summary> Failed to create cache folder
        E91003,
        ///<summary>Request of PDF data from analysis server failed</summary>
        E92001,
        /// <summary>No more than 30 sheets of PDF from the analysis server can be saved per day.</summary>
        E92002,
        /// <summary>Selected file cannot be saved into the designated destination</summary>
        E92003,

        ///<summary>Failed to generate output files, failed to output PDF files</summary>
        E93001,
        ///<summary>Output mode is ImageOnly, but include images on “Border” or “Logo”  </summary>
        E93003,

        ///<summary>Failed to receive message from Jedge+. Invalid Command code received from Jedge+</summary>
        E94001,
        ///<summary>Failed to send message to Jedge+. Communication connection with Jedge+ failed</summary>
        E94002,
        /// <summary>
        /// GetError maps FreeFormRhinestoneError E94003 and E94004 to these two members.
        /// </summary>
        E94003,
        E94004,
        ///<summary>Blank messages or unknown messages were received</summary>
        E94005,

        /// <summary>
        /// E95003 is also what GetError returns for the fcmx export ErrorCode.E10005. Text shown
        /// for E95003 can therefore come from that export path as well as from direct use.
        /// </summary>
        E95001,
        E95002,
        E95003,
        ///<summary>Failed to log in</summary>
        E99901,
        ///<summary>Failed to get project list</summary>
        E99902,

        ///<summary>Failed to connect to server. Cannot get product information </summary>
        N00001,
        ///<summary>Target design file cannot be overwritten. Rename the setting in application settings </summary>
        N10001,
        ///<summary>FCM design file was deleted</summary>
        N10002,
        ///<summary>Linked data not found. Corresponding data in Data Linker has been updated or deleted</summary>
        N10003,
        ///<summary>Unable to link. Unknown sheet type or invalid data</summary>
        N10004,
        ///<summary> Unable to link</summary>
        N10005,
        ///<summary>Mat could not use in this machine </summary>
        N10006,
        ///<summary>Cannot include sheet or mat information with image data </summary>
        N10013,
        ///<summary>Select guidance and select a preset. </summary>
        N10100,
        ///<summary>Failed to update. Cannot get update check file </summary>
        N11001,
        ///<summary>Failed to update. Cannot create update file </summary>
        N11002,
        ///<summary>Failed to update. Downloading update file failed </summary>
        N12001,
        ///<summary>Failed to get Jedge+ version. Cannot get Jedge+ version </summary>
        N93001,
        /// <summary>
        /// These members continue the implicit numbering after N93001, so N10011 and N10064 to
        /// N10066 get values above the F codes despite their names. DiskFull has no entry in
        /// CanvasWorkspaceError's map, so GetMessage returns an empty string for it.
        /// </summary>
        F1024, F1025, F1026, F1027, F1028, F1029, F1030, F1031, F1032, F1033, F1034, F1035, FileUnknownError, FileWriteError, DiskFull, NetworkError, Canvas_ServerError, Error_InternetConnection, Error_NetworkError, FactoryValueSaveFailedByNoAuth, ProxyNeedInput, ProxyOutOfRange, PC_INVALID_NETWORK_SETTING, PC_INVALID_NETWORK_SETTING_PORT, N10011, N10064, N10065, N10066, ERR_AlreadyBooted, ERR_OutOfMemory, ERR_UnexpectedProblem,


        ///<summary>Error message unknown</summary>
        Unknown,

        /// <summary>
        /// Each alias repeats the value of an existing member, so NotConnectedToInternet equals
        /// Error_InternetConnection and uses that member's message. A switch cannot have case
        /// labels for both an alias and its target, Enum.ToString may return either name, and
        /// Enum.GetValues lists the shared value twice. A member declared after these without a
        /// value would take ConnectToServerFailed plus one, which is the value of
        /// FactoryValueSaveFailedByNoAuth.
        /// </summary>
        NotConnectedToInternet = Error_InternetConnection, TimedOut = Canvas_ServerError, ConnectToServerFailed = Error_NetworkError,
    }
}

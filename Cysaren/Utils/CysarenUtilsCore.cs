using System;
using System.Drawing;

namespace Cysaren.Utils
{
    /// <summary>
    /// The running product as the framework knows it: each program fills CoreObject at its start
    /// and then calls Initialize.
    /// </summary>
    public class CysarenUtilsCore
    {
        public static readonly CysarenUtilsCore CoreObject = new CysarenUtilsCore();

        public string ArticleGroupId { get; set; }

        public string ArticleNumber { get; set; }

        public string ExtendedVersionInfo { get; set; }

        public string Product { get; set; }

        public string ProductVarName { get; set; }

        public EurekaLogSendMode BugReportingSendMode { get; set; }

        public Bitmap Image { get; set; }

        public Version Version { get; set; }

        /// <summary>
        /// True once Initialize has accepted CoreObject.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Checks that CoreObject names the product and its version, and makes it the running one:
        /// an exception that reaches a window's message loop then goes to the bug report
        /// (BugReportingSendMode) and the program goes on.
        /// </summary>
        public static void Initialize()
        {
            if (string.IsNullOrEmpty(CoreObject.Product) || string.IsNullOrEmpty(CoreObject.ProductVarName) || CoreObject.Version == null)
                throw new InvalidOperationException("CysarenUtilsCore.CoreObject must name the product and its version before Initialize.");
            if (!IsInitialized)
                System.Windows.Forms.Application.ThreadException += (sender, e) => EurekaLogSystem.ExceptionHandler.HandleException(e.Exception);
            IsInitialized = true;
        }
    }
}

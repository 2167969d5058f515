using System.Windows;

namespace REX.Extension1.Main.Revit
{
    /// <summary>
    /// The extension's Revit part. Its run checks the licence and, only when that holds, runs the
    /// regression suite on the active document.
    /// </summary>
    internal class ExtensionRevit
    {
        public ExtensionRevit(Extension ext)
        {
            ThisMainExtension = ext;
        }

        public Extension ThisMainExtension { get; private set; }

        public bool Run()
        {
            ExtensionLicence licence = new ExtensionLicence();
            if (!licence.usedByDateValid())
                return refuse(licence.usedByDate + " was the last day this version could be used.");

            PELVEZAAntiPiracy.ValidationResult result = licence.validate();
            if (result != PELVEZAAntiPiracy.ValidationResult.SUCCESS)
                return refuse("The licence could not be validated: " + result + ".");

            RegressionTest.RegressionTest.run(this, ThisMainExtension.Revit.ActiveDocument);
            return true;
        }

        private static bool refuse(string reason)
        {
            PELVEZAUtilities.PELVEZAUtilities.PELVEZAMessage("Licence", reason, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        /// <summary>
        /// Reaches the licence check's protected settings: its used-by date and what it hands the
        /// validator.
        /// </summary>
        internal class ExtensionLicence : PELVEZAAntiPiracy
        {
            internal string usedByDate
            {
                get { return string.Format("{0}-{1:00}-{2:00}", USED_BY_YEAR, USED_BY_MONTH, USED_BY_DAY); }
            }

            internal bool usedByDateValid()
            {
                return validUsedByDate(USED_BY_YEAR, USED_BY_MONTH, USED_BY_DAY);
            }

            internal ValidationResult validate()
            {
                return validateClient(ADDIN_NAME, ADDIN_VERSION.ToString(), RESULT_FILE_NAME, CLIENT_FILE_NAME,
                                      CLIENT_FILE_URL, LOCAL_CLIENT_FILE_PATH, ADDIN_VERSION, appValidationMethod);
            }
        }
    }
}

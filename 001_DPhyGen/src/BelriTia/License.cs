using System.IO;

namespace BelriTia
{
    /// <summary>
    /// Licence options of an instrument. No licence key can be checked or made by this program:
    /// every option is refused and no key is generated. Entered licence strings are stored in the
    /// licence file.
    /// </summary>
    public static class License
    {
        // true if the instrument serNum is licensed for option; no key is accepted, so never
        public static bool CheckLicenseOption(int serNum, int option, bool pwDisabled)
        {
            return false;
        }

        // no key is made: returns an empty string
        public static string GenLicenseString(int serNum, int option)
        {
            return "";
        }

        public static string GenLicenseStringForPG(int serNum, int option)
        {
            return "";
        }

        /// <summary>
        /// Appends licenseString as a line to the licence file fn (null: PELNOFENLicense.txt in the
        /// program folder). Returns 0, or an error code.
        /// </summary>
        public static int AddLicenseStringToLicenseFile(string licenseString, string fn)
        {
            if (fn == null)
                fn = Path.Combine(FileIO.AppDir(), "PELNOFENLicense.txt");
            int rc = FileIO.FileAppendString(fn, licenseString.Trim(), true);
            return rc < 0 ? rc : 0;
        }
    }
}

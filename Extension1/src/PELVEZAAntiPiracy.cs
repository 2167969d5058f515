using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;


public class PELVEZAAntiPiracy
{
    
    //validation method enum
    public enum ValidationMethod {VERSION_ONLY_VALIDATION, PELVEZA_SERIAL_VALIDATION};
    protected string VERSION_ONLY_VALIDATION_STR = "version_only_validation";
    protected string PELVEZA_SERIAL_VALIDATION_STR = "pelveza_serial_validation";

    //validation method
    protected ValidationMethod appValidationMethod = ValidationMethod.PELVEZA_SERIAL_VALIDATION;

    //validation results
    public enum ValidationResult { SUCCESS, BAD_SERIAL, BAD_HD_SERIAL, BAD_VERSION, NO_CLIENT_FILE, NO_RESULT_FILE };

    //Set PELVEZA_USED_BY_DATE by adding other that todays date. For example if this is the last day they can use it then set it to tomorrow
    //if they can still use it for 100 days then set the date 100 days from today
    protected uint USED_BY_YEAR = 2014;
    protected uint USED_BY_MONTH = 3;
    protected uint USED_BY_DAY = 31;

    //when you update the add-in version, you MUST also modify the version in validatur.cs so it is consistent
    //with this value
    protected double ADDIN_VERSION = 1.0; //Change this when appropriate (when you need to update validatur.exe and the client file)
    protected string ADDIN_NAME = "UNDEFINED";

    //Hard coded to ProgramData/Decrypter directory which is were the drm client expects it to be 
    protected string VALIDATOR_PATH = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\\\PELVEZA\\\\Data\\\\Decrypter\\\\EXDSV.exe";
    
    //Stuff the validator will write when successfully validating
    protected string SUCCESS_RES = "81067676";
    protected string VERSION_ONLY_SUCCESS_RES = "78965774";
    protected string FAILURE_RES = "29854";
    protected string FAILURE_BAD_HD_SERIAL_RES = "45785451554";
    protected string FAILURE_BAD_VERSION_RES = "875445474545445";

    //name of client file and name of result file written 
    protected string CLIENT_FILE_NAME = "UNDEFINED";
    protected string RESULT_FILE_NAME = "UNDEFINED.pelveza";

    //hard-coded directory it resides in
    //This program data dir ought to be setup by the client software 
    //(the  installation the customer made .e.g "hard_drive_license")
    protected string LOCAL_CLIENT_FILE_PATH = string.Empty;
    protected string RESULT_FILE_PATH = string.Empty;
    protected string CLIENT_FILE_URL = string.Empty;

    public PELVEZAAntiPiracy()
    {
        this.LOCAL_CLIENT_FILE_PATH = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\PELVEZA\\Packages\\" + ADDIN_NAME + "\\" + CLIENT_FILE_NAME;
        this.RESULT_FILE_PATH = Environment.GetEnvironmentVariable("PROGRAMDATA")+"\\PELVEZA\\Packages\\"+ADDIN_NAME+"\\"+RESULT_FILE_NAME;
        this.CLIENT_FILE_URL = "http://www.vendor.example/files/installer_validation/"+CLIENT_FILE_NAME;
    }

    public double Version
    {
        get { return this.ADDIN_VERSION; }
    }

    /// <summary>
    /// Translates the result file to validation result depending on string written in
    /// file by pelveza validator
    /// </summary>
    public ValidationResult validateClient(string appName, string appVersionNo,
                           string resultFName,  string clientFName,
                           string clientFileUrl, string localClientFPath,
                           double addinVersion, 
                           ValidationMethod validationMethod,
                           string  newSerial = "")
    {
        try
        {
            string resultFPath = System.IO.Path.GetTempPath(); 
                   // A new GUID prefix keeps concurrent or repeated runs from sharing a result
                   // file.
                   resultFPath += Guid.NewGuid().ToString()+resultFName; //making sure it is always unique

           
            string   clientFPath  = localClientFPath;
                   // A hash of the current date signature is appended, so the path also changes
                   // from day to day.
                   resultFPath    = generateUniqueHashedFilePath(resultFPath);

            //create invocation of EXDSV exe with arguments passed 
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = this.VALIDATOR_PATH;
            myProcess.StartInfo.Arguments = " "+quoteArgument(getValidationMethod(validationMethod))+ " " +
                                               quoteArgument(appName)+" " +
                                               quoteArgument(clientFileUrl)+" " +
                                               quoteArgument(localClientFPath)+" " +
                                               quoteArgument(clientFPath)+" " +
                                               quoteArgument(resultFPath)+" " +
                                               quoteArgument("version_"+appVersionNo)+" "+
                                               "\"application_version_validation\" " +
                                               quoteArgument(addinVersion.ToString())+" " +
                                               (string.IsNullOrEmpty(newSerial) ? string.Empty : quoteArgument(newSerial)); //when validation method is by serial

            myProcess.StartInfo.CreateNoWindow = true;
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.Start();

            // The wait is capped at 60 seconds. After that the result file is checked whether or
            // not the validator has finished.
            myProcess.WaitForExit(60000);

            //check if files are there
            if (!File.Exists(clientFPath))
                return ValidationResult.NO_CLIENT_FILE;
            if (!File.Exists(resultFPath))
                return ValidationResult.NO_RESULT_FILE;

            string resultText = FileUtility.readAllText(resultFPath);
            resultText = FileUtility.formatText(resultText,true,true);

            //delete the results file
            File.Delete(resultFPath);

            //hash what we found and compare it to the hashes of the different outcomes of validation
            string thisOne = hashText(getResultSignature(1));
            string thisOne1 = hashText(getResultSignature(0));
            string thisOne2 = hashText(getBadHDSerialResultSignature());
            string thisOne3 = hashText(getBadVersionResultSignature());
            string thisOne4 = hashText(getVersionOnlySuccessResultSignature());

            // The validator writes a hash of the date signature plus an outcome code. Each
            // expected outcome is rebuilt locally and compared. Either success variant counts as
            // SUCCESS.
            if (resultText == thisOne || resultText == thisOne4)
                    return ValidationResult.SUCCESS;
            else if (resultText == thisOne1)
                return ValidationResult.BAD_SERIAL;
            else if (resultText == thisOne2)
                return ValidationResult.BAD_HD_SERIAL;
            else if (resultText == thisOne3)
                return ValidationResult.BAD_VERSION;
        }
        catch (Exception e)
        {   
            
        }

        // Any exception, or text matching no known outcome, is treated as BAD_SERIAL.
        return ValidationResult.BAD_SERIAL;
    }

    /// <summary>
    /// True if not yet reached the used by date
    /// </summary>
    public bool validUsedByDate(uint usedByYear, uint usedByMonth, uint usedByDay)
    {
        // This uses local time. The used-by day itself still counts as valid.
        uint day = (uint) DateTime.Now.Day;
        uint month = (uint) DateTime.Now.Month;
        uint year = (uint) DateTime.Now.Year;

        //use the year
        if(year < usedByYear)
            return true;
        else if(year > usedByYear)
            return false;

       //if same year check months    
        if(month < usedByMonth)
            return true;
        else if(month > usedByMonth)
            return false;

        //same month check days
        if(day <= usedByDay)
            return true;

        return false;
    }

    /// <summary>
    /// Generate unique date signature for years 2014 to 2049
    /// </summary>
    private string get_date_signature()
    {
        string day,month,year;

        int d = DateTime.Now.Day;
        int m = DateTime.Now.Month;
        int y = DateTime.Now.Year;

        // Day and month are zero-padded to two digits, so each signature has a fixed layout.
        day = d.ToString().Length <= 1 ? "0" + d.ToString() : d.ToString();
        month = m.ToString().Length <= 1 ? "0" + m.ToString() : m.ToString();
        year = y.ToString();

        return year + "4" + day + "5" + month+"1";
    }

    private string getValidationMethod(ValidationMethod valMethod)
    {
        switch(valMethod)
        {
            case ValidationMethod.VERSION_ONLY_VALIDATION : return VERSION_ONLY_VALIDATION_STR; 
            case ValidationMethod.PELVEZA_SERIAL_VALIDATION: return PELVEZA_SERIAL_VALIDATION_STR; 
        }

        return PELVEZA_SERIAL_VALIDATION_STR;
    }

    private string getResultSignature(int res)
    {
        string t = res > 0 ? SUCCESS_RES : FAILURE_RES;

        return get_date_signature()+t;
    }

    private string getBadHDSerialResultSignature()
    {
       return get_date_signature()+FAILURE_BAD_HD_SERIAL_RES;
    }

    private string getBadVersionResultSignature()
    {
       return get_date_signature()+FAILURE_BAD_VERSION_RES;
    }

    private string getVersionOnlySuccessResultSignature()
    {
        return get_date_signature()+VERSION_ONLY_SUCCESS_RES;
    }

    private string generateUniqueHashedFilePath(string filePath)
    {
        return filePath + hashText(get_date_signature()+"2568614625");
    }

    private string hashText(string s)
    {
        int hash = 5381;
        for(int i = 0; i < s.Length; i++) {
            // Each character is parsed as a decimal digit, so any non-digit throws. The arithmetic
            // wraps on overflow in an unchecked context.
            hash  = ((hash << 5) + hash) + Convert.ToInt32(s[i].ToString()); /* hash * 33 + c */
        }

        return hash.ToString();
    }

    /// <summary>
    /// Wraps a value in quotes so it is passed as a single command line argument
    /// </summary>
    private static string quoteArgument(string value)
    {
        // A null argument becomes an empty quoted argument.
        if (value == null)
            value = string.Empty;

        StringBuilder sb = new StringBuilder("\"");
        int backslashes = 0;
        foreach (char ch in value)
        {
            if (ch == '\\')
            {
                backslashes++;
                continue;
            }

            // Backslashes before a quote are doubled and one more is added to escape the quote.
            // Backslashes elsewhere are kept as they are.
            if (ch == '"')
                sb.Append('\\', backslashes * 2 + 1);
            else
                sb.Append('\\', backslashes);

            sb.Append(ch);
            backslashes = 0;
        }
        // Trailing backslashes are doubled so that the closing quote is not escaped.
        sb.Append('\\', backslashes * 2);
        sb.Append('"');

        return sb.ToString();
    }
}

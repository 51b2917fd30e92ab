/*
 * Holds the instrument model names as constants. Enumerate builds a new array of all six on each
 * call, so a caller can change its copy without affecting other callers.
 */
namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for ModelNames.
    /// </summary>
    public class ModelNames
    {
        public const string AgB1500A = "B1500A";
        public const string AgB1505A = "B1505A";
        public const string Ag4155C = "4155C";
        public const string Ag4156C = "4156C";
        public const string Ag4155B = "4155B";
        public const string Ag4156B = "4156B";

        public static string[] Enumerate()
        {
            return new string[] { AgB1500A,	AgB1505A, Ag4155C, Ag4156C, Ag4155B, Ag4156B};
        }
	}
}

/*
 * Data record for progress: a change flag plus abort and display texts, both starting empty.
 */
namespace RFPV3
{
    public class ProgressInfo
    {
        public bool ProgressChange;
        public string ProgressAbort;
        public string ProgressText;

        public ProgressInfo()
        {
            ProgressChange = false;
            ProgressAbort = "";
            ProgressText = "";
        }
    }
}

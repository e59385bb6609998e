/*
 * Gives info records a settable name and a default CSV file name of AllInfoListing that subclasses
 * may override; both SetInfo overloads set the name.
 */
namespace Bingo.Talrorex
{
    public abstract class BasicInfo : IInfo
    {
        string _defaultCsvFileName = "AllInfoListing";
        public BasicInfo() { }
        public BasicInfo(string name) { this.name = name; }

        public string name { get; set; }
        public virtual string defaultCsvFileName
        {
            get { return _defaultCsvFileName; }
            set { _defaultCsvFileName = value; }
        }

        public void SetInfo(string csvFileName, string name)
        {
            this.name = name;
        }
        public void SetInfo(string name)
        {
            this.name = name;
        }
    }

}

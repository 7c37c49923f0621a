/*
 * Data models for a hut record: the hut's details, its residents and its attached files, plus
 * computed properties that return ready-to-bind strings. IsVisible and GetColor both compare
 * sentDate with the same fixed timestamp, so a record on or after it is hidden-flagged and grey,
 * while an earlier one is shown and lighter. ResidentModel.GetIcon picks an image file name from
 * gender and age.
 */
using System;
using System.Collections.ObjectModel;

namespace ZentaVia
{
    public class HutStructure
    {
        public HutModel hut { get; set; }
        public ObservableCollection<ResidentModel> residents { get; set; }
        public ObservableCollection<FileModel> hutFiles { get; set; }

        public DateTime sentDate { get; set; }

        public string IsVisible
        {
            // DateTime.Parse converts the timestamp with its offset to local time before
            // comparing. An unset sentDate (DateTime.MinValue) is earlier than it, so the result
            // is "True". The value is a string, not a bool.
            get { return DateTime.Compare(sentDate, DateTime.Parse("2020-01-01T01:01:01-05:00")) >= 0 ? "False" : "True"; }
        }

        public string GetColor
        {
            get
            {
                // Uses the same cutoff as IsVisible. For example, a default sentDate gives
                // "#E4E4E4", and a sentDate after the cutoff gives "#CCCCCC".
                if (DateTime.Compare(sentDate, DateTime.Parse("2020-01-01T01:01:01-05:00")) >= 0)
                {
                    return "#CCCCCC";
                }
                else
                {
                    return "#E4E4E4";
                }
                
            }
        }
    }

    public class HutModel
    {
        public string userCode { get; set;}
        public string address { get; set;}
        public DateTime date { get; set;}
        public int hutNumberId { get; set;}
        public int actualNetNumbers {get;set;}
        public int malariaDeaths { get; set;}
        public string description {get;set;}
        public string coordinates { get; set; }
    }

    public class ResidentModel
    { 
        public string gender { get; set;}
        public Boolean pregnant { get; set;}
        public Boolean malariaLastYear { get; set;}
        public Boolean sleepMosquitoNet { get; set;}
        public Boolean couple { get; set; }
        public Boolean sick { get; set; }
        public int age { get; set;}
        public string description { get; set;}

        public string GetIcon
        {
            get
            {
                var resourceName = "";
                // Age 14 or under counts as a child: 14 gives the son or daughter icon, and 15
                // gives the man or woman icon. The gender check is case-sensitive, so anything
                // other than "M" or "F", including null, falls through and returns an empty
                // string.
                if (gender == "M" && age > 14)
                {
                    resourceName = "icon_man.png";
                }
                else if (gender == "M" && age <= 14)
                {
                    resourceName = "icon_son.png";
                }
                else if (gender == "F" && age > 14)
                {
                    resourceName = "icon_woman.png";
                }
                else if (gender == "F" && age <= 14)
                {
                    resourceName = "icon_daughter.png";
                }
                return resourceName;
            }
        }

    }

    public class FileModel
    {
        public string fileName { get; set;}
        public string file { get; set;}
        public string description { get; set;}
    }

}

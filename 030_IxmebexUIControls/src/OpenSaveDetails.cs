/*
 * Plain data holders for one listed file: its name, last-modified time and description, as read by
 * FileOpenBrowseForm.FileDetailsList. The job subclass adds a created-from-template flag and a
 * numeric job id.
 */
using System;

namespace Ixmebex.UIControls
{
    public class FileOpenSaveDetails
    {
        public FileOpenSaveDetails(string name, DateTime time, string descr)
        {
            Name = name;
            LastModified = time;
            Description = descr;
        }

        public string Name { get; set; }

        public DateTime LastModified { get; set; }

        public string Description { get; set; }
    }

    public class JobFileOpenSaveDetails : FileOpenSaveDetails
    {
        public JobFileOpenSaveDetails(string name, DateTime time, string descr, Boolean bCreatedFromTemplate, long jobUID)
            : base(name, time, descr)
        {
            CreatedFromTemplate = bCreatedFromTemplate;
            JobUID = jobUID;
        }

        public bool CreatedFromTemplate { get; set; }
        public long JobUID { get; set; }
    }
}

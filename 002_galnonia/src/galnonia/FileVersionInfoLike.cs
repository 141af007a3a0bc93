namespace galnonia
{
    using System;

    /// <summary>
    /// The four parts of a version text "major.minor.build.private", named as FileVersionInfo
    /// names them, so a version read from UpdateList.xml compares with the installed file's.
    /// Missing parts count as 0.
    /// </summary>
    public class FileVersionInfoLike
    {
        private int intMajor;
        private int intMinor;
        private int intBuild;
        private int intPrivate;

        public FileVersionInfoLike(string version)
        {
            string[] parts = version.Trim().Split('.');
            intMajor = Convert.ToInt32(parts[0]);
            if (parts.Length > 1)
                intMinor = Convert.ToInt32(parts[1]);
            if (parts.Length > 2)
                intBuild = Convert.ToInt32(parts[2]);
            if (parts.Length > 3)
                intPrivate = Convert.ToInt32(parts[3]);
        }

        public int FileMajorPart
        {
            get { return intMajor; }
        }

        public int FileMinorPart
        {
            get { return intMinor; }
        }

        public int FileBuildPart
        {
            get { return intBuild; }
        }

        public int FilePrivatePart
        {
            get { return intPrivate; }
        }
    }
}

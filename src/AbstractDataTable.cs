/*
 * Base class for the per-scale-type tables: each derived table implements InsertData, and
 * TableName and ScaleType expose fields that only derived types assign. WriteCSV turns a command's
 * parameter values into one comma-separated line. When the text-file setting is on, it appends
 * that line to a daily CSV file under a year/month folder tree, writing a header from the
 * parameters' source columns first.
 */
using System;
using System.Text;
using System.Data.Common;
using System.IO;
using MTeScaleServer.Utility;

namespace MTeScaleServer.DatabaseManager
{
    public abstract class AbstractDataTable : IDataTable
    {
        /// <summary>
        /// The database classes lowercase ScaleType and use it as part of their dictionary key, so
        /// it must be set by the time the constructor finishes.
        /// </summary>
        protected string _tableName;
        protected string _scaleType;


        #region IDataTable Members
        public abstract bool InsertData(IStruct recvData, string sequenceNumber, ref string display);

        public string TableName
        {
            get
            {
                return _tableName;
            }
        }

        public string ScaleType
        {
            get
            {
                return _scaleType;
            }
        }

        /// <summary>
        /// Returns the value line whether or not a file is written; each value is followed by a
        /// comma, so values 5 and "A" give "5,A,". The header below walks the same parameter
        /// collection in the same order, so its column names line up with the values.
        /// </summary>
        protected string WriteCSV(string dataType, DbCommand dbCommand)
        {
            string recvDataString = "";
            foreach (DbParameter par in dbCommand.Parameters)
            {
                recvDataString += par.Value.ToString() + ",";
            }

            // With CSV output off, the file system is never touched.
            if (!ApplicationSettings.Instance.AppSettings.UseTxtFile)
                return recvDataString;

            {
                //write csv
                DateTime dt = DateTime.Now;

                // The time is read once above, so the year folder, month folder and file name all
                // agree even if the call crosses midnight; each level is checked and created in
                // turn.
                if (!Directory.Exists(ApplicationSettings.Instance.AppSettings.TxtFilePath))
                {
                    Directory.CreateDirectory(ApplicationSettings.Instance.AppSettings.TxtFilePath);
                }

                if (!Directory.Exists(ApplicationSettings.Instance.AppSettings.TxtFilePath + Path.DirectorySeparatorChar + dt.ToString("yyyy")))
                {
                    Directory.CreateDirectory(ApplicationSettings.Instance.AppSettings.TxtFilePath + Path.DirectorySeparatorChar + dt.ToString("yyyy"));
                }

                if (!Directory.Exists(ApplicationSettings.Instance.AppSettings.TxtFilePath + Path.DirectorySeparatorChar + dt.ToString("yyyy") + Path.DirectorySeparatorChar + dt.ToString("MM")))
                {
                    Directory.CreateDirectory(ApplicationSettings.Instance.AppSettings.TxtFilePath + Path.DirectorySeparatorChar + dt.ToString("yyyy") + Path.DirectorySeparatorChar + dt.ToString("MM"));
                }


                // Path is root/yyyy/MM/{dataType}_dd.csv with the system's separator, so each data
                // type gets one file per day, e.g. root/2024/03/Label_07.csv for a label record on the 7th.
                string filePath =
                    ApplicationSettings.Instance.AppSettings.TxtFilePath + Path.DirectorySeparatorChar +
                    dt.ToString("yyyy") + Path.DirectorySeparatorChar + dt.ToString("MM") +
                    Path.DirectorySeparatorChar + dataType + "_" + dt.ToString("dd") +
                    ".csv";

                //title
                if (!File.Exists(filePath))
                {
                    string recvDataTitle = "";
                    foreach (DbParameter par in dbCommand.Parameters)
                    {
                        recvDataTitle += par.SourceColumn + ",";
                    }


                    // The header is written only when the day's file does not exist yet; open
                    // and write errors are swallowed so a failed CSV write never blocks the database insert.
                    StreamWriter sw = null;
                    try
                    {
                        sw = new StreamWriter(filePath, true, Encoding.Default);
                        sw.WriteLine(recvDataTitle);
                    }
                    catch (Exception)
                    { }
                    finally
                    {
                        if (sw != null)
                            sw.Close();
                    }
                }

                StreamWriter sw2 = null;
                try
                {
                    // The row goes through a second writer, opened in append mode after the header
                    // writer has been closed, so in a new file the header stays on the first line.
                    sw2 = new StreamWriter(filePath, true, Encoding.Default);
                    sw2.WriteLine(recvDataString);
                }
                catch (Exception)
                { }
                finally
                {
                    if (sw2 != null)
                        sw2.Close();
                }

                return recvDataString;
            }
        }
        #endregion
    }
}

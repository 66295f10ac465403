using Microsoft.Office.Interop.Excel;
using System;
using System.Reflection;


namespace PrivoRo
{
    public partial class ExcelGenerater
    {
        private Microsoft.Office.Interop.Excel.Application excelApplic = null;
        private Microsoft.Office.Interop.Excel.Workbook workBook = null;
        private Microsoft.Office.Interop.Excel.Worksheet workSheet = null;


        /// <summary>
        /// Returns 1 on success, -1 if Excel could not be started, otherwise the code from writing
        /// the data, or the save code if writing succeeded but saving failed.
        /// </summary>
        public int GenerateExcel(string filename, int width, int height, float[] tempArray)
        {
            int result;
            result = CreateExcel();

            if (result > 0)
            {
                result = WriteDataToExcel(width, height, tempArray);
                // Runs even when writing returned a failure code, so the workbook is still saved
                // and Excel is shut down; the code from writing is what the caller gets, unless
                // writing succeeded and the save failed.
                int saveResult = SaveAndCloseExcel(filename);
                return result > 0 ? saveResult : result;
            }
            else
            {
                return result;
            }
        }

        private int CreateExcel()
        {
            try
            {
                //Start Excel and get Application
                excelApplic = new Microsoft.Office.Interop.Excel.Application();

                //Get a new workbook.
                workBook = excelApplic.Workbooks.Add(true);
                // The as cast yields null if the active sheet is not a worksheet; saving then
                // skips and returns -3.
                workSheet = workBook.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
                return 1;
            }
            catch
            {
                // Any exception during startup maps to -1.
                return -1;
            }
        }

        private int SaveAndCloseExcel(string filename)
        {
            if (workSheet != null)
            {
                try
                {
                    //Save.
                    workBook.SaveAs(filename,
                        Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing,
                        Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing);

                    //Clean up
                    workBook.Close(false, Missing.Value, Missing.Value);
                    excelApplic.Quit();
                    // Fields are cleared only after a successful save, so a failed save leaves
                    // them set.
                    workSheet = null;
                    workBook = null;
                    excelApplic = null;
                    return 1;
                }
                catch
                {
                    try
                    {
                        workBook.Close(false, Missing.Value, Missing.Value);
                    }
                    catch
                    {
                    }
                    try
                    {
                        excelApplic.Quit();
                    }
                    catch
                    {
                    }
                    return -3;
                }
            }
            else
            {
                return -3;
            }
        }
    }
}

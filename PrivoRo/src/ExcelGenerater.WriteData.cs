namespace PrivoRo
{
    public partial class ExcelGenerater
    {
        /// <summary>
        /// Writes the temperature matrix into the sheet, one row of the picture per sheet row,
        /// starting at cell A1. Returns 1 on success, -2 if writing failed (also when there is no
        /// worksheet or the array is shorter than width × height).
        /// </summary>
        private int WriteDataToExcel(int width, int height, float[] tempArray)
        {
            try
            {
                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // Excel cells are numbered from 1.
                        workSheet.Cells[row + 1, col + 1] = tempArray[row * width + col];
                    }
                }
                return 1;
            }
            catch
            {
                return -2;
            }
        }
    }
}

// Stands in for Microsoft.Office.Core (office.dll): the shape type enum the Word report reads.
namespace Microsoft.Office.Core
{
    public enum MsoShapeType
    {
        msoTextBox = 17
    }
}

// Stands in for Microsoft.Office.Interop.Word: Word is a host program and is not rebuilt. Every
// member does nothing and gives an empty object or the default, so no Word file is written.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Imitates the parts of Word interop that the reports call. No Word process runs, so opening,
    /// saving and closing touch no file, and queries find nothing.
    /// </summary>
    public enum WdFindWrap
    {
        wdFindContinue = 1
    }

    public enum WdBreakType
    {
        wdPageBreak = 7
    }

    public enum WdUnits
    {
        wdCharacter = 1,
        wdStory = 6
    }

    public enum WdInformation
    {
        wdActiveEndPageNumber = 3,
        wdFirstCharacterLineNumber = 10
    }

    public enum WdReplace
    {
        wdReplaceOne = 1,
        wdReplaceAll = 2
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public class ApplicationClass
    {
        public Documents Documents { get; } = new Documents();

        public ApplicationClass Application
        {
            get { return this; }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    public class Documents
    {
        /// <summary>
        /// Gives a new empty Document and never reads FileName, whereas Word opens that file.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return new Document();
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return new Document();
        }
    }

    public class Document
    {
        public Window ActiveWindow { get; } = new Window();

        public Shapes Shapes { get; } = new Shapes();

        public Tables Tables { get; } = new Tables();

        public Range Content { get; } = new Range();

        public void Activate()
        {
        }

        /// <summary>
        /// Writes nothing, whereas Word saves the document to FileName.
        /// </summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }
    }

    public class Window
    {
        public Selection Selection { get; } = new Selection();
    }

    public class Selection
    {
        public Find Find { get; } = new Find();

        public InlineShapes InlineShapes { get; } = new InlineShapes();

        public SelectionInformation Information { get; } = new SelectionInformation();

        public void WholeStory()
        {
        }

        public void Copy()
        {
        }

        public void Paste()
        {
        }

        public void InsertBreak(ref object Type)
        {
        }

        public int EndKey(ref object Unit, ref object Extend)
        {
            return 0;
        }

        public int Delete(ref object Unit, ref object Count)
        {
            return 0;
        }
    }

    public class SelectionInformation
    {
        /// <summary>
        /// Gives 0 for every kind of information, whereas Word gives the page or line number asked
        /// for.
        /// </summary>
        public object this[WdInformation Type]
        {
            get { return 0; }
        }
    }

    public class Find
    {
        public string Text { get; set; } = "";

        public void ClearFormatting()
        {
        }

        /// <summary>
        /// Always gives false and replaces nothing, whereas Word gives true when the text is found.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            return false;
        }
    }

    public class InlineShapes
    {
        public object AddOLEObject(ref object ClassType, ref object FileName, ref object LinkToFile, ref object DisplayAsIcon,
            ref object IconFileName, ref object IconIndex, ref object IconLabel, ref object Range)
        {
            return null;
        }
    }

    /// <summary>
    /// Enumerates no shapes, so loops over a document's text boxes never run.
    /// </summary>
    public class Shapes : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            yield break;
        }
    }

    public class Shape
    {
        public MsoShapeType Type { get; }

        public TextFrame TextFrame { get; } = new TextFrame();

        public FillFormat Fill { get; } = new FillFormat();

        public void Select(ref object Replace)
        {
        }
    }

    public class TextFrame
    {
        public Range TextRange { get; } = new Range();
    }

    public class FillFormat
    {
        public void UserPicture(string PictureFile)
        {
        }
    }

    public class Range
    {
        public string Text { get; set; } = "";

        public Cells Cells { get; } = new Cells();

        public Find Find { get; } = new Find();
    }

    public class Tables : IEnumerable
    {
        public int Count
        {
            get { return 0; }
        }

        public IEnumerator GetEnumerator()
        {
            yield break;
        }
    }

    public class Table
    {
        public Range Range { get; } = new Range();

        public Columns Columns { get; } = new Columns();

        public Rows Rows { get; } = new Rows();
    }

    public class Columns
    {
        public int Count
        {
            get { return 0; }
        }
    }

    public class Rows
    {
        public int Count
        {
            get { return 0; }
        }

        public Row this[int Index]
        {
            get { return new Row(); }
        }

        public object Add(ref object BeforeRow)
        {
            return null;
        }
    }

    public class Row
    {
        public void Delete()
        {
        }
    }

    public class Cells : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            yield break;
        }
    }

    public class Cell
    {
        public Range Range { get; } = new Range();

        public Tables Tables { get; } = new Tables();
    }
}

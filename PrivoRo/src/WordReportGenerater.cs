/*
 * Builds a Word report from a template through Word automation. The template's content is copied
 * into a new document, and the block between the page-start and page-end markers is put on the
 * clipboard. That block is then pasted and filled once for each page of data items. GenerateWord
 * drives the run, needPageBreak decides whether a page break comes before each new block, and
 * fillDataForPage replaces the placeholders with images, embedded audio, table rows and text.
 * Filling removes or clears a block's markers, so later whole-document searches only reach the
 * newest pasted block.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

using MsoShapeType = Microsoft.Office.Core.MsoShapeType;

namespace PrivoRo
{
    /// <summary>
    /// Keeps no state between calls apart from the shared missing placeholder; each GenerateWord
    /// call starts its own Word instance and quits it.
    /// </summary>
    public class WordReportGenerater
    {
        /// <summary>
        /// Placeholder for optional COM arguments. Because it is passed by ref, a call could write
        /// into it, so fillDataForPage sets it back to Type.Missing after passing it to Select.
        /// </summary>
        private Object missing = Type.Missing;
        /// <summary>
        /// Returns true when the report was saved and both documents were closed, and false when
        /// any step threw; the exception itself is swallowed. Items in data are taken in list
        /// order, one per picture slot.
        /// </summary>
        public bool GenerateWord(String fileName, String templateFile, List<WordReportDataTempalte> data)
        {
            bool rt = true;

            Microsoft.Office.Interop.Word.ApplicationClass appClass = null;
            Microsoft.Office.Interop.Word.Document template = null;
            Microsoft.Office.Interop.Word.Document exportDoc = null;
            try
            {
                // The finally block quits this Word instance whether or not the run succeeded.
                appClass = new ApplicationClass();

                Object doc = templateFile;
                template = appClass.Documents.Open(ref doc,
                                            ref missing, ref missing, ref missing, ref missing,
                                            ref missing, ref missing, ref missing, ref missing,
                                            ref missing, ref missing, ref missing, ref missing,
                                            ref missing, ref missing, ref missing);
                exportDoc = appClass.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                
                // The template's whole story reaches the empty new document through the clipboard,
                // so the template file itself is never edited.
                template.Activate();
                template.ActiveWindow.Selection.WholeStory();
                template.ActiveWindow.Selection.Copy();

                exportDoc.Activate();
                exportDoc.ActiveWindow.Selection.Paste();

                // With wildcards enabled, the pattern selects everything from the page-start
                // marker through the page-end marker, which is one page block.
                exportDoc.ActiveWindow.Selection.Find.ClearFormatting();
                object findText = @"\<#PageStart#*#PageEnd#\>";
                object replaceWithText = missing;
                object matchCase = missing;
                object matchWholeWord = missing;
                object matchWildcards = true;
                object WdFindWrap = Microsoft.Office.Interop.Word.WdFindWrap.wdFindContinue;
                object autoload = missing;
                object matchKashida = missing;
                object matchSoundsLike = missing;
                object matchAllWordForms = missing;
                object forward = missing;
                object wrap = missing;
                object format = missing;
                object replaceAll = missing;
                bool findSucessed = exportDoc.ActiveWindow.Selection.Find.Execute(ref findText, ref matchCase, ref matchWholeWord, ref matchWildcards, ref autoload, ref matchKashida,
                                 ref matchWildcards, ref WdFindWrap, ref forward, ref wrap, ref format, ref replaceWithText, ref replaceAll, ref matchSoundsLike, ref matchAllWordForms);
                // When the block is found, it replaces the clipboard content. Otherwise the
                // clipboard still holds the whole template from the earlier copy, and that is what
                // gets pasted for later pages.
                if (findSucessed)
                {
                    exportDoc.ActiveWindow.Selection.Copy();
                }

                //  调整图片
                int iRImagesPerPage = 0;
                // Each text box holding the picture marker is one item slot, so this count is the
                // number of items per page. The document holds a single template copy at this
                // point, so no slot is counted twice.
                foreach (Microsoft.Office.Interop.Word.Shape shape in exportDoc.Shapes)
                {
                    MsoShapeType shapeType = shape.Type;
                    if (MsoShapeType.msoTextBox == shapeType && shape.TextFrame.TextRange.Text.Contains("<#IR_Picture#>"))
                    {
                        iRImagesPerPage++;
                    }
                }

                // With no picture slot, nothing is filled and the copied template is saved with
                // its markers still in place.
                if (iRImagesPerPage > 0)
                {   
                    // Ceiling division: 7 items with 3 slots per page give 7 / 3 = 2 with
                    // remainder 1, so pageCount becomes 3.
                    int pageCount = data.Count / iRImagesPerPage;
                    if (data.Count % iRImagesPerPage != 0)
                    {
                        ++pageCount;
                    }

                    // The first page is filled in the document's existing content, before anything
                    // is pasted.
                    if (data.Count > 0)
                    {
                        fillDataForPage(exportDoc, data, iRImagesPerPage, 0);
                    }

                    if (pageCount > 1)
                    {
                        // Iteration i pastes and fills page i + 1, so for 3 pages i runs 0 and 1
                        // and fills pages 1 and 2.
                        for (int i = 0; i < pageCount - 1; i++)
                        {
                            // Besides deciding on the break, needPageBreak leaves the cursor at
                            // the document end, which is where the paste below lands.
                            if (needPageBreak(exportDoc))
                            {
                                object pageBreak = Microsoft.Office.Interop.Word.WdBreakType.wdPageBreak;
                                exportDoc.ActiveWindow.Selection.InsertBreak(ref pageBreak);
                            }                            
                            // The fresh block still carries all its markers; fillDataForPage then
                            // replaces them, and its first-occurrence searches land here because
                            // earlier blocks no longer hold markers.
                            exportDoc.ActiveWindow.Selection.Paste();
                            fillDataForPage(exportDoc, data, iRImagesPerPage, i + 1);

                        }
                    }
                }

                // Collapses the selection to the end of the story and deletes one character there
                // before saving.
                exportDoc.ActiveWindow.Selection.WholeStory();
                object WdMove = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                object WdExtend = missing;
                exportDoc.ActiveWindow.Selection.EndKey(ref WdMove, ref WdExtend);

                object WdUnits = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
                Object extendVaule = missing;
                exportDoc.ActiveWindow.Selection.Delete(ref WdUnits, ref extendVaule);

                object doc1 = fileName;
                object fileFormat = missing;
                object lockComments = missing;
                object prompt = missing;
                object newFile = missing;
                object readOnlyRecommended = missing;
                object embedFonts = missing;
                object nativePictureFormat = missing;
                object formsData = missing;
                object saveFormsData = missing;
                object saveAsAOCELetter = missing;
                object encoding = missing;
                object insertLineBreaks = missing;
                object allowSubstitutions = missing;
                object lineEnding = missing;
                object addBiDiMarks = missing;

                // Only the target path is given, so Word's defaults apply to the format and every
                // other save option.
                exportDoc.SaveAs(ref doc1, ref fileFormat,
                          ref lockComments, ref prompt, ref newFile,
                          ref readOnlyRecommended, ref embedFonts, ref nativePictureFormat,
                          ref formsData, ref saveFormsData, ref saveAsAOCELetter,
                          ref encoding, ref insertLineBreaks, ref allowSubstitutions,
                          ref lineEnding, ref addBiDiMarks);

                object saveOption = missing;
                object savaFormat = missing;
                object routeDocument = missing;
                exportDoc.Close(ref saveOption, ref savaFormat, ref routeDocument);

                object autoRestore= missing;
                object restoreDocNow = missing;
                object doNotSave = missing;
                template.Close(ref autoRestore, ref restoreDocNow, ref doNotSave);
            }
            catch (Exception ex)
            {
                // Any COM or file error ends here. Documents that were still open are left to the
                // Quit in finally.
                rt = false;
            }
            finally
            {
                // Quitting with do-not-save discards any document still open, which matters when
                // an exception skipped the Close calls.
                if (appClass != null)
                {
                    object Option = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    object format = missing;
                    object routeDoc = missing;
                    appClass.Application.Quit(ref Option, ref format, ref routeDoc);
                }
            }


            return rt;
        }

        private bool needPageBreak(Microsoft.Office.Interop.Word.Document doc)
        {
            doc.ActiveWindow.Selection.WholeStory();
            object WdMove = WdUnits.wdStory;
            object WdExtend = missing;
            doc.ActiveWindow.Selection.EndKey(ref WdMove, ref WdExtend);

            // Information returns object values, which are cast to int in the check below.
            object selectionInformationNumber = doc.ActiveWindow.Selection.Information[Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber];
            object selectEndRowNumber = doc.ActiveWindow.Selection.Information[Microsoft.Office.Interop.Word.WdInformation.wdFirstCharacterLineNumber];

            if ((int)selectionInformationNumber == 1 && (int)selectEndRowNumber == 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills one page block, whose first item is PageIndex times IRImagesPerPage; for example,
        /// page 2 with 3 slots starts at item 6. The picture boxes set hasFilledIRImages, the
        /// number of items this page holds. Every later placeholder kind is filled for at most that
        /// many items, pairing the k-th box of each kind with the k-th item in the order doc.Shapes
        /// enumerates them.
        /// </summary>
        private void fillDataForPage(Microsoft.Office.Interop.Word.Document doc, List<WordReportDataTempalte> data, int IRImagesPerPage, int PageIndex)
        {
            // Each pasted block brings one pair of page markers, so removing the first occurrence
            // of each removes this block's pair.
            replaceWithText(doc, "<#PageStart#>", "", false);
            replaceWithText(doc, "<#PageEnd#>", "", false);

            Microsoft.Office.Interop.Word.Shapes wdShapes = doc.Shapes;
            int hasFilledIRImages = 0;
            // Boxes are cleared even when no item is left for them. On the last page, the extra
            // slots end up blank, and cleared boxes no longer match on later passes.
            foreach (Microsoft.Office.Interop.Word.Shape shape in wdShapes)
            {
                MsoShapeType shapeType = shape.Type;
                if (MsoShapeType.msoTextBox == shapeType && shape.TextFrame.TextRange.Text.Contains("<#IR_Picture#>"))
                {
                    shape.TextFrame.TextRange.Text = "";                    
                    // For example, page 1 with 3 slots and one box already filled gives 1 * 3 + 1
                    // = 4.
                    int dataIndex = PageIndex * IRImagesPerPage + hasFilledIRImages;
                    if (dataIndex >= 0 && dataIndex < data.Count)
                    {
                        // The item's IR image path becomes the box's fill picture.
                        shape.Fill.UserPicture(data[dataIndex].irImagePath);
                        ++hasFilledIRImages;
                    }
                }
            }

            int hasFilledVLImages = 0;
            foreach (Microsoft.Office.Interop.Word.Shape shape in wdShapes)
            {
                MsoShapeType shapeType = shape.Type;
                if (MsoShapeType.msoTextBox == shapeType && shape.TextFrame.TextRange.Text.Contains("<#IR_Photo#>"))
                {                    
                    shape.TextFrame.TextRange.Text = "";
                    // Photos are placed only for slots that received an IR image. The counter
                    // advances even when a photo path is missing, so photo boxes stay aligned
                    // with their item.
                    if (hasFilledVLImages < hasFilledIRImages)
                    {
                        int dataIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
                        if (dataIndex >= 0 && dataIndex < data.Count && !String.IsNullOrEmpty(data[dataIndex].vlImagePath))
                        {
                            shape.Fill.UserPicture(data[dataIndex].vlImagePath);
                        }
                        ++hasFilledVLImages;
                    }                    
                }
            }

            // Fill Comment
            hasFilledVLImages = 0;
            foreach (Microsoft.Office.Interop.Word.Shape shape in wdShapes)
            {
                MsoShapeType shapeType = shape.Type;
                // Unlike the photo loop, this counter advances only when a comment is actually
                // written.
                if (MsoShapeType.msoTextBox == shapeType && shape.TextFrame.TextRange.Text.Contains("<#Profile#>"))
                {
                    shape.TextFrame.TextRange.Text = "";
                    if (hasFilledVLImages < hasFilledIRImages)
                    {
                        int dataIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
                        if (dataIndex >= 0 && dataIndex < data.Count)
                        {
                            shape.TextFrame.TextRange.Text =  data[dataIndex].comment;
                            ++hasFilledVLImages;
                        }
                    }
                }
            }

            // Fill voice comment
            hasFilledVLImages = 0;
            foreach (Microsoft.Office.Interop.Word.Shape shape in wdShapes)
            {
                MsoShapeType shapeType = shape.Type;
                // Voice slots are cleared and then receive the item's audio file as an embedded
                // OLE object.
                if (MsoShapeType.msoTextBox == shapeType && shape.TextFrame.TextRange.Text.Contains("<#VoiceComment#>"))
                {
                    shape.TextFrame.TextRange.Text = "";
                    if (hasFilledVLImages < hasFilledIRImages)
                    {
                        int dataIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
                        if (dataIndex >= 0 && dataIndex < data.Count && !String.IsNullOrEmpty(data[dataIndex].audioFilePath))
                        {
                            // Selecting the shape makes AddOLEObject insert at that selection. The
                            // file is embedded rather than linked, and it is not displayed as an
                            // icon.
                            shape.Select(ref missing);
                            missing = Type.Missing;
                            Object filename = data[dataIndex].audioFilePath;
                            Object linkToFile = false;
                            Object displayAsIcon = false;
                            Object iconFileName = Type.Missing;
                            Object iconIndex = Type.Missing;
                            Object iconLabel = Type.Missing;
                            Object oleStorage = Type.Missing; 
                            doc.ActiveWindow.Selection.InlineShapes.AddOLEObject(ref missing, ref filename, ref linkToFile, ref displayAsIcon, ref iconFileName, ref iconIndex, ref iconLabel, ref oleStorage);
                        }
                        // Like the photo loop, this counter advances even when an item has no
                        // audio file. Voice slots therefore stay aligned with their item even when
                        // some items have none.
                        ++hasFilledVLImages;
                    }
                }
            }

            // Fill Analyses
            hasFilledVLImages = 0;
            // Clearing the marker from a table's cells makes the next search return the next
            // marked table, so tables are visited in search order, one item each.
            Microsoft.Office.Interop.Word.Table analysesolTable = searchTxtInTable(doc.Tables, "<#AnalysesTable#>");
            while (analysesolTable != null)
            {
                Microsoft.Office.Interop.Word.Cells tableCells = analysesolTable.Range.Cells;
                foreach (Microsoft.Office.Interop.Word.Cell cell in tableCells)
                {
                    Microsoft.Office.Interop.Word.Range range = cell.Range;
                    if (range.Text.Contains("<#AnalysesTable#>"))
                    {
                        range.Text = "";
                    }
                }

                // Only a two-column key/value table is filled; a table of any other shape stops
                // the handling of all remaining analyses tables.
                if (2 != analysesolTable.Columns.Count)
                {
                    break;
                }

                // Stops once every item on this page has had a table; any remaining tables have
                // already lost their marker in this pass.
                if (hasFilledVLImages >= hasFilledIRImages)
                {
                    break;
                }

                int dataIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
                if (dataIndex >= 0 && dataIndex < data.Count)
                {
                    List<KeyValuePair<String, String>> analysiss = data[dataIndex].Analysers;
                    int count = analysiss.Count;
                    if (count > 0)
                    {
                        // Resizes the table to one row per analysis entry. For example, 4 rows
                        // with 2 entries deletes 2 rows from the end, and 2 rows with 5 entries
                        // adds 3 rows.
                        if (analysesolTable.Rows.Count != count)
                        {
                            int uiDiff = System.Math.Abs(analysesolTable.Rows.Count - count);
                            if (analysesolTable.Rows.Count > count)
                            {
                                for (int i = 0; i<  uiDiff; i++)
                                {
                                    // The last row is deleted on each pass.
                                    analysesolTable.Rows[analysesolTable.Rows.Count].Delete();
                                }                                
                            }
                            else
                            {
                                for (int i = 0; i< uiDiff; i++)
                                {
                                    Object before = System.Reflection.Missing.Value;
                                    analysesolTable.Rows.Add(ref before);
                                }
                            }
                        }

                        // Cells are visited row by row, left cell first, so the flag alternates
                        // key and value, and writeIndex advances after each value. Two entries
                        // fill the cells as key 0, value 0, key 1, value 1.
                        bool keyWriteFlag = false;
                        int writeIndex = 0;
                        foreach (Microsoft.Office.Interop.Word.Cell cell in analysesolTable.Range.Cells)
                        {
                            if (!keyWriteFlag)
                            {
                                cell.Range.Text = analysiss[writeIndex].Key;
                            }
                            else
                            {
                                cell.Range.Text = analysiss[writeIndex].Value;
                                ++writeIndex;
                            }

                            keyWriteFlag = !keyWriteFlag;                            
                        }
                    }
                    // An item with an empty analysis list leaves its table unchanged but still
                    // uses it up.
                    ++hasFilledVLImages;

                    analysesolTable = searchTxtInTable(doc.Tables, "<#AnalysesTable#>");
                }
            }
         
            
            // Each text placeholder below is filled one occurrence at a time, always the first
            // left in the document. Tracing 7 items with 3 slots on page 2, where one slot was
            // filled: item 6 fills the first marker, the counters become 1 and 7, the loop breaks,
            // and the replace-all call blanks the other two markers. On a full page, the loop ends
            // when replaceWithText finds no marker left.
            hasFilledVLImages = 0;
            int dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            String curReplace = data[dataAccIndex].FileNameWithExtension;
            if (dataAccIndex >= 0 && dataAccIndex < data.Count)
            {
                while (replaceWithText(doc, "<#IR_FileName#>", curReplace, false))
                {
                    ++hasFilledVLImages;
                    ++dataAccIndex;
                    if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                    {
                        break;
                    }
                    curReplace = data[dataAccIndex].FileNameWithExtension;  
                }
            }
            // Blanks any file-name markers that remain for slots without an item.
            replaceWithText(doc, "<#IR_FileName#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The create date uses the same one-at-a-time pattern as the file name.
            curReplace = data[dataAccIndex].createDate;            
            while (replaceWithText(doc, "<#IR_CreateDate#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].createDate;
            }
            replaceWithText(doc, "<#IR_CreateDate#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The createTime value feeds the create-time marker in the same way.
            curReplace = data[dataAccIndex].createTime;
            while (replaceWithText(doc, "<#IR_CreateTime#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].createTime;
            }
            replaceWithText(doc, "<#IR_CreateTime#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The item's emiss value feeds the emissivity marker.
            curReplace = data[dataAccIndex].emiss;
            while (replaceWithText(doc, "<#IR_Emissivity#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].emiss;
            }
            replaceWithText(doc, "<#IR_Emissivity#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The humidity value feeds the humidity marker.
            curReplace = data[dataAccIndex].humidity;
            while (replaceWithText(doc, "<#IR_Humidity#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].humidity;
            }
            replaceWithText(doc, "<#IR_Humidity#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The distance value feeds the distance marker.
            curReplace = data[dataAccIndex].distance;
            while (replaceWithText(doc, "<#IR_Distance#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].distance;
            }
            replaceWithText(doc, "<#IR_Distance#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The environmentT value feeds the ambient marker.
            curReplace = data[dataAccIndex].environmentT;
            while (replaceWithText(doc, "<#IR_Ambient#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].environmentT;
            }
            replaceWithText(doc, "<#IR_Ambient#>", "", true);
            
            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The maxT value feeds the maximum-temperature marker.
            curReplace = data[dataAccIndex].maxT;
            while (replaceWithText(doc, "<#IR_maxTemp#>", curReplace, false))
            {                
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].maxT;
            }
            replaceWithText(doc, "<#IR_maxTemp#>", "", true);

            hasFilledVLImages = 0;
            dataAccIndex = PageIndex * IRImagesPerPage + hasFilledVLImages;
            // The minT value feeds the minimum-temperature marker, the last placeholder this page
            // fills.
            curReplace = data[dataAccIndex].minT;
            while (replaceWithText(doc, "<#IR_minTemp#>", curReplace, false))
            {
                ++hasFilledVLImages;
                ++dataAccIndex;
                if (hasFilledVLImages >= hasFilledIRImages && dataAccIndex >= data.Count)
                {
                    break;
                }
                curReplace = data[dataAccIndex].minT;
            }
            replaceWithText(doc, "<#IR_minTemp#>", "", true);
        }

        /// <summary>
        /// Depth-first search: in each cell, nested tables are searched before the cell's own text,
        /// so a marked inner table is returned instead of the table that holds it. The text test
        /// uses the literal analyses marker, and txt is only passed down to the nested search.
        /// Returns null when no table matches.
        /// </summary>
        private Microsoft.Office.Interop.Word.Table searchTxtInTable(Microsoft.Office.Interop.Word.Tables tables, String txt)
        {
            foreach (Microsoft.Office.Interop.Word.Table table in tables)
            {
                Microsoft.Office.Interop.Word.Cells tableCells = table.Range.Cells;
                foreach (Microsoft.Office.Interop.Word.Cell cell in tableCells)
                {
                    if (cell.Tables.Count > 0)
                    {
                        Microsoft.Office.Interop.Word.Table innertable;
                        if ((innertable = searchTxtInTable(cell.Tables, txt)) != null)
                        {
                            return innertable;
                        }
                    }

                    Microsoft.Office.Interop.Word.Range range = cell.Range;
                    if (range.Text.Contains("<#AnalysesTable#>"))
                    {
                        return table;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the whole document content for oldText and replaces either the first occurrence
        /// or all of them with newText. Returns the result of Find.Execute, which is true when an
        /// occurrence was found. Each call searches the full content, so repeated single
        /// replacements move through occurrences in document order.
        /// </summary>
        private bool replaceWithText(Microsoft.Office.Interop.Word.Document doc, String oldText, String newText, bool replaceAll)
        {
            doc.Content.Find.Text = oldText;
            object replace;
            if (replaceAll)
            {
                replace = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;
            }
            else
            {
                replace = Microsoft.Office.Interop.Word.WdReplace.wdReplaceOne;
            }
            object pattern = oldText;
            object newPattern = newText;
            object t3 = replace;
            if (doc.Content.Find.Execute(ref pattern, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref newPattern, ref t3, ref missing, ref missing, ref missing, ref missing))
            {
                return true;
            }
            return false;
        }
    };

}

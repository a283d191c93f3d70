/*
 * Text component that splits long text into pages of AllowedLinesPerPage lines, as laid out by a
 * TextGenerator for the component's current rect size. Setting OriginalText lays the text out,
 * resets to the first page and renders it; NextPage and PrevPage move within the page range and
 * re-render. Each page is rebuilt as substrings of the original text between line start offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class TextWithPaginator : Text
    {
        /// <summary>
        /// Zero-based; reset by the OriginalText setter and clamped by NextPage and PrevPage.
        /// </summary>
        private int CurrentPageIndex { get; set; }
        [SerializeField] private int StartPage;
        [SerializeField] private int AllowedLinesPerPage = 10;
        [SerializeField, TextArea(3, 10)]
        private string originalText;
        public int PageCount
        {
            get
            {
                // Rounded up: 25 lines at 10 per page gives 3, the third a partial page (lines 20 to 24).
                return allLines != null ? (allLines.Length + AllowedLinesPerPage - 1) / AllowedLinesPerPage : 0;
            }
        }

        protected string OutputText = string.Empty;

        public string OriginalText
        {
            get { return originalText; }
            set
            {
                originalText = value;
                text = originalText;
                CurrentPageIndex = 0;
                // Text that fits on one page clears allLines, so UpdateTextByPaginationIndex shows
                // the whole text.
                if (originalText == string.Empty)
                {
                    allLines = null;
                }
                else
                {
                    // Lines are measured at the rect's size at the moment of setting, so a later
                    // resize does not re-split the pages.
                    TextGenerationSettings settings = GetGenerationSettings(rectTransform.rect.size);
                    generator.Populate(value, settings);

                    if (generator.lineCount > AllowedLinesPerPage)
                    {
                        allLines = generator.GetLinesArray();
                    }
                    else
                    {
                        allLines = null;
                    }
                }
                UpdateTextByPaginationIndex();
            }
        }

        TextGenerator generator;
        /// <summary>
        /// Line start offsets from the last layout, or null when the text fits on one page.
        /// </summary>
        UILineInfo[] allLines;

        private void Awake()
        {
            base.Awake();
            generator = new TextGenerator();
        }

        /// <summary>
        /// Drops the generator's cached layout while the component is disabled.
        /// </summary>
        void OnDisable()
        {
            base.OnDisable();
            if (generator != null)
            {
                generator.Invalidate();
            }
        }

        public void NextPage()
        {
            UiSFX.Instance.Click();
            int lastPageIndex = allLines != null ? (allLines.Length - 1) / AllowedLinesPerPage : 0;
            // Stops at the last page holding lines. With 20 lines at 10 per page that is index 1.
            CurrentPageIndex = Math.Min(CurrentPageIndex + 1, lastPageIndex);
            UpdateTextByPaginationIndex();
        }

        public void PrevPage()
        {
            UiSFX.Instance.Click();
            CurrentPageIndex = Math.Max(CurrentPageIndex - 1, 0);
            UpdateTextByPaginationIndex();
        }

        private void UpdateTextByPaginationIndex()
        {
            if (allLines == null || allLines.Length == 0)
            {
                OutputText = OriginalText;
                return;
            }

            var startIndex = CurrentPageIndex * AllowedLinesPerPage;
            var endIndex = startIndex + AllowedLinesPerPage;
            int lineIndex = startIndex;

            List<UILineInfo> currentLines = new List<UILineInfo>();

            for (; lineIndex <= endIndex; ++lineIndex)
            {
                if (lineIndex >= allLines.Length)
                {
                    break;
                }

                currentLines.Add(allLines[lineIndex]);
            }

            OutputText = string.Empty;

            int workingLines = currentLines.Count > AllowedLinesPerPage ? currentLines.Count - 1 : currentLines.Count;

            for (int i = 0; i < workingLines; i++)
            {
                int startCharIdx = currentLines[i].startCharIdx;
                int endCharIdx = (i + 1 < currentLines.Count)
                    ? currentLines[i + 1].startCharIdx
                    : OriginalText.Length;
                int length = endCharIdx - startCharIdx;

                if (startCharIdx < OriginalText.Length && endCharIdx <= OriginalText.Length)
                {
                    string lineText = OriginalText.Substring(startCharIdx, length);
                    // Trims leading whitespace from the page's first line and trailing whitespace
                    // from its last; a single-line page is trimmed only at the start.
                    if (i == 0)
                    {
                        lineText = lineText.TrimStart();
                    }
                    else if (i == workingLines - 1)
                    {
                        lineText = lineText.TrimEnd();
                    }
                    OutputText += lineText;
                }
                else
                {
                    OutputText = OriginalText.Trim();
                }
            }

            text = OutputText;
        }
    }
}

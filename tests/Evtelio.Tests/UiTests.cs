using System.Linq;
using Evtelio.UI;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    public class UiTests
    {
        static string Words(int from, int to)
        {
            return string.Join(" ", Enumerable.Range(from, to - from + 1).Select(i => "w" + i.ToString("000")));
        }

        static TextWithPaginator Paginator(float width, float height)
        {
            Engine.Reset();
            var go = new GameObject("Paginator", typeof(RectTransform));
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            var paginator = go.AddComponent<TextWithPaginator>();
            paginator.fontSize = 20;
            Engine.RunFrames(1);
            return paginator;
        }

        [Fact]
        public void LongTextIsShownTenWrappedLinesPerPage()
        {
            // 20 characters per line at font size 20 and width 200: four words "wNNN " per line, 25 lines.
            var paginator = Paginator(200f, 1000f);
            paginator.OriginalText = Words(1, 100);

            Assert.Equal(2, paginator.PageCount);
            Assert.Equal(Words(1, 40), paginator.text);
            paginator.NextPage();
            Assert.Equal(Words(41, 80), paginator.text);
            paginator.NextPage();
            Assert.Equal(Words(81, 100), paginator.text);
            paginator.PrevPage();
            paginator.PrevPage();
            Assert.Equal(Words(1, 40), paginator.text);
        }

        [Fact]
        public void TextThatFitsOnOnePageIsShownWhole()
        {
            var paginator = Paginator(200f, 1000f);
            paginator.OriginalText = Words(1, 30);

            Assert.Equal(0, paginator.PageCount);
            Assert.Equal(Words(1, 30), paginator.text);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using PrinoLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScrollingPooledListTests : EngineTest
{
    /// <summary> A list owner that records which element each row shows. </summary>
    private class Owner : MonoBehaviour, ScrollingPooledListBase.IOwner
    {
        public int Count = 20;
        public readonly Dictionary<GameObject, int> Shown = new Dictionary<GameObject, int>();

        public int _pElementCount => Count;

        public void InitialiseElementUI(GameObject elementUI, int elementIdx) { Shown[elementUI] = elementIdx; }

        public void UninitialiseElementUI(GameObject elementUI, int elementIdx)
        {
            Assert.Equal(elementIdx, Shown[elementUI]);
            Shown.Remove(elementUI);
        }
    }

    private class HorizontalList : ScrollingPooledListBase
    {
        protected override RectTransform.Axis _pScrollAxis => RectTransform.Axis.Horizontal;
    }

    private static (Owner, T, RectTransform) MakeList<T>(GameObject rowPrefab, Vector2 maskSize) where T : ScrollingPooledListBase
    {
        var owner = new GameObject("Owner").AddComponent<Owner>();
        var root = new GameObject("List", typeof(RectTransform), typeof(ScrollRect));
        var mask = new GameObject("Mask", typeof(RectTransform)).GetComponent<RectTransform>();
        mask.SetParent(root.transform);
        mask.sizeDelta = maskSize;
        var content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        content.SetParent(mask);
        // As the scene holds the list once its editor menu has built the structure.
        T list = root.AddComponent<T>();
        foreach (var (field, value) in new (string, object)[] { ("_owner", owner), ("_listElementUIPrefab", rowPrefab),
            ("_listPadding", new RectOffset(20, 20, 20, 20)), ("_scrollRectTrans", mask), ("_contentTrans", content),
            ("_scrollRect", root.GetComponent<ScrollRect>()) })
            EngineHost.SetField(list, field, value);
        return (owner, list, content);
    }

    [Fact]
    public void AFewRowsShowTheElementsInViewAsTheListScrolls()
    {
        GameObject rowPrefab = EngineHost.CreatePrefab("Row");
        rowPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 100f);
        Owner owner = null;
        VerticalScrollingPooledList list = null;
        RectTransform content = null;
        Load(() => (owner, list, content) = MakeList<VerticalScrollingPooledList>(rowPrefab, new Vector2(300f, 480f)));

        // 480 / 100 rows in view plus 2: seven rows, each where its element belongs.
        void AssertShows(int first, int last)
        {
            EngineHost.Step();
            var visited = new Dictionary<GameObject, int>();
            list.ForEachActiveElement((row, idx) => visited[row] = idx);
            Assert.Equal(Enumerable.Range(first, last - first + 1), owner.Shown.Values.OrderBy(i => i));
            Assert.Equal(owner.Shown.OrderBy(p => p.Value), visited.OrderBy(p => p.Value));
            Assert.All(owner.Shown, p => Assert.Equal(list.GetElementPosition(p.Value), p.Key.GetComponent<RectTransform>().anchoredPosition.y));
            Assert.Equal(owner.Shown.Count, content.GetComponentsInChildren<RectTransform>().Count(r => r != content));
        }
        AssertShows(0, 6);
        Assert.Equal(2230f, content.sizeDelta.y);
        // Stretched across the content's top edge, left to right.
        Assert.All(owner.Shown.Keys, row => Assert.Equal(Vector2.up, row.GetComponent<RectTransform>().anchorMin));

        // Scrolled 420 down: (420 - 20) / (2230 - 480) of the 20 - 7 first indices.
        content.localPosition = new Vector3(0f, 420f, 0f);
        AssertShows(3, 9);
        // To the end and back: the rows freed past the end come back into their own slots.
        content.localPosition = new Vector3(0f, 1750f, 0f);
        EngineHost.Step(2);
        AssertShows(13, 19);
        content.localPosition = new Vector3(0f, 420f, 0f);
        AssertShows(3, 9);

        // Fewer elements: the rows past the end go and the list goes back to the top.
        owner.Count = 5;
        list.OnElementCountChanged();
        content.localPosition = Vector3.zero;
        AssertShows(0, 4);
        Assert.Equal(580f, content.sizeDelta.y);
        // Fewer elements than rows, scrolled to near the end: all five still show.
        content.localPosition = new Vector3(0f, 60f, 0f);
        AssertShows(0, 4);
    }

    [Fact]
    public void AHorizontalListShowsTheColumnsScrolledIntoViewAnchoredDownItsLeftEdge()
    {
        GameObject columnPrefab = EngineHost.CreatePrefab("Column");
        columnPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 80f);
        Owner owner = null;
        HorizontalList list = null;
        RectTransform content = null;
        Load(() => (owner, list, content) = MakeList<HorizontalList>(columnPrefab, new Vector2(480f, 80f)));

        // Scrolled 420 to the right, the content moves left: (420 - 20) / (2230 - 480) of the 20 - 7 first indices.
        content.localPosition = new Vector3(-420f, 0f, 0f);
        EngineHost.Step();
        Assert.Equal(Enumerable.Range(3, 7), owner.Shown.Values.OrderBy(i => i));
        Assert.All(owner.Shown, p =>
        {
            var rect = p.Key.GetComponent<RectTransform>();
            Assert.Equal(list.GetElementPosition(p.Value), rect.anchoredPosition.x);
            Assert.Equal((Vector2.zero, Vector2.up), (rect.anchorMin, rect.anchorMax));
        });
    }
}

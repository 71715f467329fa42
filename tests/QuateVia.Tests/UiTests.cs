/*
 * Tests UI input components by calling their pointer and drag handlers directly with hand-made
 * PointerEventData, then checking callbacks, positions and grid layout. Components that need a
 * Canvas are built under an inactive one and configured, and the canvas is activated only
 * afterwards. Input.mousePosition, Screen.SetResolution and Application.openedURLs serve as hooks
 * next to the event data, so both the event position and the global mouse position are set where a
 * handler may read either.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class UiTests : EngineTest
    {
        static PointerEventData Pointer(float x, float y)
        {
            // No EventSystem is passed; only the position is filled in.
            return new PointerEventData(null) { position = new Vector2(x, y) };
        }

        /// <summary>An inactive canvas, so components can be added under it before they wake.</summary>
        static Canvas InactiveCanvas()
        {
            var canvas = new GameObject("Canvas", typeof(Canvas));
            canvas.SetActive(false);
            return canvas.GetComponent<Canvas>();
        }

        [Fact]
        public void EulaLinkOpensTheClickedLinksIdAndNothingBesideTheLinks()
        {
            Canvas canvas = InactiveCanvas();
            EULALink link = Host.Build<EULALink>(parent: canvas.transform);
            TextMeshProUGUI text = link.gameObject.AddComponent<TextMeshProUGUI>();
            text.text = "Read the <link=\"https://example.org/eula\">terms</link> now";
            text.fontSize = 20;
            text.rectTransform.sizeDelta = new Vector2(400, 100);
            text.rectTransform.localPosition = new Vector3(200, 300, 0);
            // Activating the canvas now lets the link and the text wake with their final text,
            // size and position.
            canvas.gameObject.SetActive(true);

            // Cells are 10 wide and 20 high from the rect's top left (0, 350); "terms" holds cells 9 to 13.
            Input.mousePosition = new Vector3(25, 340, 0);
            // x 25 falls in cell 2, which is plain text, so no URL opens. x 115 falls in cell 11,
            // inside the link's cells 9 to 13, so exactly its id is opened.
            link.OnPointerClick(Pointer(25, 340));
            Assert.Empty(Application.openedURLs);
            Input.mousePosition = new Vector3(115, 340, 0);
            link.OnPointerClick(Pointer(115, 340));
            Assert.Equal(new[] { "https://example.org/eula" }, Application.openedURLs);
        }

        [Fact]
        public void SwipeEventTriggerReportsTheDirectionAndNoneUnderTheThresholdOrTooLate()
        {
            SwipeEventTrigger trigger = Host.Build<SwipeEventTrigger>();
            var swipes = new List<SwipeDirection>();
            trigger.onSwipe.AddListener((direction, vector) => swipes.Add(direction));

            // The threshold is 0.1 of the 1920 wide screen: 192 pixels.
            Screen.SetResolution(1920, 1080, false);
            trigger.OnBeginDrag(Pointer(500, 500));
            // A 100 pixel move left is under the 192 threshold, so nothing is reported yet.
            trigger.OnDrag(Pointer(400, 520));
            Host.Frame();
            // 300 pixels left of the begin point passes the threshold: LEFT. The later drag in the
            // same gesture adds no second swipe.
            trigger.OnDrag(Pointer(200, 520));
            trigger.OnDrag(Pointer(100, 100));
            trigger.OnEndDrag(Pointer(100, 100));
            trigger.OnBeginDrag(Pointer(500, 500));
            // 20 right and 300 up counts as UP.
            trigger.OnDrag(Pointer(520, 800));
            trigger.OnBeginDrag(Pointer(500, 500));
            // 300 right and 300 up counts as DIAGONAL.
            trigger.OnDrag(Pointer(800, 800));
            Assert.Equal(new[] { SwipeDirection.LEFT, SwipeDirection.UP, SwipeDirection.DIAGONAL }, swipes);

            trigger.OnBeginDrag(Pointer(500, 500));
            // After a 0.34 s hold, even a 400 pixel drag reports nothing.
            Host.Run(0.34f);
            trigger.OnDrag(Pointer(900, 500));
            Assert.Equal(3, swipes.Count);
        }

        [Fact]
        public void DraggableButtonTellsAClickFromADrag()
        {
            Canvas canvas = InactiveCanvas();
            uGUIDraggableButton button = Host.Build<uGUIDraggableButton>(parent: canvas.transform);
            // rectParent is cleared before activation. The final assertion finds the canvas
            // transform there, so the button assigns it itself.
            button.rectParent = null;
            canvas.gameObject.SetActive(true);
            Host.Frame();
            int clicks = 0, begins = 0, drops = 0;
            button.onClick.AddListener(() => clicks++);
            button.OnDragBegin.AddListener(() => begins++);
            button.OnDrop.AddListener(() => drops++);
            button.transform.localPosition = new Vector3(100, 100, 0);

            // A click with no drag in progress counts once.
            button.OnPointerClick(Pointer(100, 100));
            Assert.Equal(1, clicks);

            button.OnBeginDrag(Pointer(110, 90));
            button.OnDrag(Pointer(160, 110));
            // The button moves by the pointer's change since the drag began: (160 − 110, 110 − 90)
            // = (50, 20), added to (100, 100), gives (150, 120).
            Assert.Equal(new Vector3(150, 120, 0), button.transform.localPosition);
            // A click that arrives during a drag is not counted, and ending the drag fires OnDrop
            // once.
            button.OnPointerClick(Pointer(160, 110));
            button.OnEndDrag(Pointer(160, 110));
            Assert.Equal((1, 1, 1), (clicks, begins, drops));
            Assert.Same(canvas.transform, button.rectParent);
        }

        [Fact]
        public void PictureLocationContentsFitsItsGridToTheActiveChildren()
        {
            PictureLocationContents contents = Host.Build<PictureLocationContents>();
            // Index 1 takes the second GridLayoutGroup found under the component.
            GridLayoutGroup grid = contents.GetComponentsInChildren<GridLayoutGroup>()[1];
            for (int i = 0; i < 14; i++)
                new GameObject("Item" + i).transform.SetParent(grid.transform, false);
            // Two of the 14 children are deactivated, leaving the 12 active items used below.
            grid.transform.GetChild(0).gameObject.SetActive(false);
            grid.transform.GetChild(5).gameObject.SetActive(false);

            // 12 active items in 800x600: ceil(sqrt(600 * 12 / 800)) = 3 rows, 4 columns of 200.
            ((RectTransform)contents.transform).sizeDelta = new Vector2(800, 600);
            Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, grid.constraint);
            Assert.Equal(4, grid.constraintCount);
            Assert.Equal(new Vector2(200, 200), grid.cellSize);
        }
    }
}

/*
 * Drives the list and button classes directly on the engine GameFixture started, reading the
 * objects instead of printed output. List builds a list of button rows, each with a hidden
 * submenu, and is registered once as a prefab. NewList instantiates that prefab and runs 0.2 s.
 * Move and Drag feed a finger's path one frame per step through the fixture's touch calls. The
 * tests read row positions, colliders, button states and clicks straight from the objects and
 * destroy what they make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvotor.Guitar;
using Torvotor.NorbeNix;
using Torvotor.Scenes;
using TouchScript;
using UnityEngine;
using Xunit;

namespace Torvotor.Tests
{
    /// <summary>
    /// The NorbeNix calls the game does not make itself, on lists built as the chord library's are: a list view with
    /// a collider and a first child holding button rows (here 1 high, laid out from y 1.5 in a 4 high list).
    /// </summary>
    [Collection("Engine")]
    public class NorbeNixTests
    {
        /// <summary>
        /// Every list, and so every finger position on a list, sits at this x; the bubble and the
        /// toggle sit 10 further right.
        /// </summary>
        const float ListX = 100f;
        /// <summary>
        /// Static because xUnit makes a new instance for each test while the engine is static, so
        /// the prefabs are registered once per process.
        /// </summary>
        static bool registered;
        readonly GameFixture game;

        public NorbeNixTests(GameFixture game)
        {
            this.game = game;
            // ChordsManagerTests, in the same collection, points the static engine at its own
            // prefs file, so each test here points it back to the fixture's file.
            Engine.PlayerPrefsPath = game.Prefs;
            if (!registered)
            {
                registered = true;
                Engine.RegisterPrefab("Tests/List", delegate { return List(6); });
                Engine.RegisterPrefab("Tests/Row", delegate { return new SceneBuilder().LabelledButton<UIButtonClick>("NewRow", 0, 0, "NewRow", 1.8f, 1f).gameObject; });
            }
        }

        static GameObject List(int rows)
        {
            SceneBuilder builder = new SceneBuilder();
            UIListView list = builder.Add("List", ListX, 0, -20f, typeof(UIListView)).GetComponent<UIListView>();
            // The 2 by 4 collider is the visible area. Six rows 1 high overrun it by 2, which is
            // how far the list can scroll, as MoveListAtRows(10) ending at 2 shows.
            list.GetComponent<BoxCollider2D>().size = new Vector2(2f, 4f);
            list.setupListAt = UIBaseListView.SetupListAt.Start;
            // Laid out from the start, the first row sits at y 1.5 and each next row 1 lower, as
            // the first layout assertion shows.
            list.startYLocal = 1.5f;
            builder.Add("List/Rows", 0, 0);
            for (int i = 0; i < rows; i++)
            {
                builder.LabelledButton<UIButtonClick>("List/Rows/Row" + i, 0, 0, "Row" + i, 1.8f, 1f);
                builder.Add("List/Rows/Row" + i + "/SubMenuObject", 0, 0);
                // Open, this 2 high submenu pushes the rows below it down by 2, moving Row2 from
                // -0.5 to -2.5.
                GameObject subMenu = builder.Add("List/Rows/Row" + i + "/SubMenuObject/SubMenu", 0, 0, typeof(BoxCollider2D));
                subMenu.GetComponent<BoxCollider2D>().size = new Vector2(1.8f, 2f);
                subMenu.SetActive(false);
            }
            return builder.Get<Transform>("List").gameObject;
        }

        static UIListView NewList()
        {
            UIListView list = UnityEngine.Object.Instantiate(Resources.Load<UIListView>("Tests/List"));
            // Running 0.2 s lets the new list lay out its rows before a test reads them.
            Engine.Run(0.2f);
            return list;
        }

        static Transform Rows(UIListView list)
        {
            return list.transform.GetChild(0);
        }

        static string Layout(UIListView list)
        {
            return string.Join(" ", Rows(list).Cast<Transform>().Select(row => row.name + "@" + row.localPosition.y.ToString("0.#")));
        }

        /// <summary>
        /// Moves a finger down on the list from one height to another in steps of a frame each, leaving it there.
        /// </summary>
        void Move(float fromY, float toY, int steps)
        {
            game.Press(new Vector2(ListX, fromY));
            for (int i = 1; i <= steps; i++)
            {
                // Step i puts the finger at fromY + (toY - fromY) × i / steps, so Move(-1, 0.5,
                // 30) reaches -0.25 at step 15 and 0.5 at step 30.
                TouchInput.Move(0, Camera.main.WorldToScreenPoint(new Vector2(ListX, fromY + (toY - fromY) * i / steps)));
                Engine.Step();
            }
        }

        void Drag(float fromY, float toY, int steps)
        {
            Move(fromY, toY, steps);
            // Releasing right after the last frame of movement lets a short, fast drag leave the
            // list moving.
            game.Release();
        }

        [Fact]
        public void RowsAreAddedAndRemovedAtEitherEndOrAnIndexAndLaidOutAgain()
        {
            UIListView list = NewList();
            GameObject row = Resources.Load<GameObject>("Tests/Row");
            List<string> warnings = new List<string>();
            Action<string> listen = line => { if (line.StartsWith("warning:")) warnings.Add(line); };

            Assert.Equal("Row0@1.5 Row1@0.5 Row2@-0.5 Row3@-1.5 Row4@-2.5 Row5@-3.5", Layout(list));
            // Rows go to the end, then the start, then index 2, which counts the row just put at
            // the start, giving NewRow, Row0, NewRow, Row1.
            list.AddRowAtLast(row);
            list.AddRowAtStart(row);
            list.AddAtIndex(row, 2);
            Engine.Logged += listen;
            // Index 20 lies beyond the nine rows, so a warning is logged and no row is added; the
            // listener is attached only around this call.
            list.AddAtIndex(row, 20);
            Engine.Logged -= listen;
            Assert.Equal("NewRow(Clone)@1.5 Row0@0.5 NewRow(Clone)@-0.5 Row1@-1.5 Row2@-2.5 Row3@-3.5 Row4@-4.5 Row5@-5.5 NewRow(Clone)@-6.5", Layout(list));
            Assert.Equal(new[] { "warning: Index out of exception" }, warnings);
            list.RemoveRowAtLast();
            list.RemoveRowAStart(row);
            list.RemoveAtIndex(row, 1);
            Assert.Equal("Row0@1.5 Row1@0.5 Row2@-0.5 Row3@-1.5 Row4@-2.5 Row5@-3.5", Layout(list));
            UnityEngine.Object.Destroy(list.gameObject);
        }

        [Fact]
        public void ListsMoveByRowsByDragsAndFlicksBounceBackAndRescaleAndOpenSubMenus()
        {
            UIListView list = NewList();
            Func<float> y = () => Rows(list).position.y;

            list.MoveListAtRows(1);
            Engine.Run(1f);
            // Moving by one row shifts the rows holder up by 1. Ten rows are clamped to the 2 by
            // which the rows overrun the view, and -10 is clamped back to 0.
            Assert.Equal(1f, y(), 2);
            list.MoveListAtRows(10);
            Engine.Run(1f);
            Assert.Equal(2f, y(), 2);
            list.MoveListAtRows(-10);
            Engine.Run(1f);
            Assert.Equal(0f, y(), 2);

            Move(-1f, 0.5f, 30);
            // While the finger is still down, the rows follow its 1.5 rise.
            Assert.InRange(y(), 1.4f, 1.6f);
            game.Release();
            list.MoveListAtRows(-10);
            Engine.Run(1f);
            Drag(-1.4f, -0.6f, 4);
            float flicked = y();
            Engine.Step();
            float firstStep = y() - flicked;
            Engine.Run(0.1f);
            float later = y();
            Engine.Step();
            // Four frames over 0.8 make a flick: the first frame after release still moves the
            // list up, and a frame 0.1 s later moves it by less, so it slows.
            Assert.True(firstStep > 0f && y() - later < firstStep);
            list.MoveListAtRows(-10);
            Engine.Run(1f);
            Drag(-1.9f, 3.5f, 30);
            Engine.Run(3f);
            // Dragged 5.4 up, well past the end, the list is back at the limit of 2 after 3 s;
            // dragged down past the start, it returns to 0.
            Assert.Equal(2f, y(), 2);
            Drag(1.9f, -2.5f, 30);
            Engine.Run(3f);
            Assert.Equal(0f, y(), 2);

            list.AddSubMenuAtIndex(1);
            Engine.Run(1f);
            Assert.True(Rows(list).Find("Row1/SubMenuObject/SubMenu").gameObject.activeSelf);
            // Opening Row1's submenu moves only the rows after it, by the submenu's 2; a second
            // call on the same row closes it.
            Assert.Equal("Row0@1.5 Row1@0.5 Row2@-2.5 Row3@-3.5 Row4@-4.5 Row5@-5.5", Layout(list));
            list.AddSubMenuAtIndex(1);
            Engine.Run(1f);
            Assert.False(Rows(list).Find("Row1/SubMenuObject/SubMenu").gameObject.activeSelf);
            Assert.Equal("Row0@1.5 Row1@0.5 Row2@-0.5 Row3@-1.5 Row4@-2.5 Row5@-3.5", Layout(list));
            // asked for another row while one is open, the open one closes
            list.AddSubMenuAtIndex(1);
            Engine.Run(1f);
            list.AddSubMenuAtIndex(3);
            Engine.Run(1f);
            Assert.False(Rows(list).Find("Row1/SubMenuObject/SubMenu").gameObject.activeSelf);
            Assert.Equal("Row0@1.5 Row1@0.5 Row2@-0.5 Row3@-1.5 Row4@-2.5 Row5@-3.5", Layout(list));

            // At 50 with true, the collider halves to 1 by 2 and the rows are laid out 0.5 apart,
            // starting from the same 1.5.
            list.RescaleList(50, true);
            Assert.Equal(new Vector2(1f, 2f), list.GetComponent<BoxCollider2D>().size);
            Assert.Equal("Row0@1.5 Row1@1 Row2@0.5 Row3@0 Row4@-0.5 Row5@-1", Layout(list));
            UnityEngine.Object.Destroy(list.gameObject);

            // a horizontal list, its rows 1.8 wide from x 0 in a 2 wide list, moves to show its last row at the right edge
            list = NewList();
            list.orientationState = UIBaseListView.ListOrientation.HORIZONTAL;
            list.RebuildList();
            list.MoveListAtRows(10);
            Engine.Run(1f);
            Assert.Equal(ListX - 8.9f, Rows(list).position.x, 2);
            UnityEngine.Object.Destroy(list.gameObject);
        }

        [Fact]
        public void BubbleStateCloseAndPopUpButtonsAndNoClickWhileTheListIsDragged()
        {
            GameObject bubble = new GameObject("Bubble");
            bubble.transform.position = new Vector3(ListX + 10f, 0, -50f);
            bubble.AddComponent<BoxCollider2D>().size = Vector2.one;
            Animation bubbling = bubble.AddComponent<Animation>();
            foreach (string clip in new[] { "ButtonBubbleIn", "ButtonBubbleOut" })
            {
                // Empty clips with these names are enough for the animation indexer below to find
                // them by name.
                AnimationClip animationClip = new AnimationClip();
                animationClip.name = clip;
                bubbling.AddClip(animationClip, clip);
            }
            UIButtonStateBubble button = bubble.AddComponent<UIButtonStateBubble>();
            Animation animation = bubble.GetComponent<Animation>();
            // A first press turns the bubble on and plays ButtonBubbleIn; a second press turns it
            // back to NORMAL with ButtonBubbleOut.
            game.Press(new Vector2(ListX + 10f, 0));
            Engine.Step();
            Assert.Equal(UIBaseButton.BUTTON_STATE.ENABLE, button.state);
            Assert.True(animation["ButtonBubbleIn"].time > 0f);
            game.Release();
            game.Press(new Vector2(ListX + 10f, 0));
            Engine.Step();
            Assert.Equal(UIBaseButton.BUTTON_STATE.NORMAL, button.state);
            Assert.True(animation["ButtonBubbleOut"].time > 0f);
            game.Release();
            // a state button whose icon is on a child, pressed on, shown again and pressed off, is back to its size
            GameObject toggle = new GameObject("Toggle");
            toggle.transform.position = new Vector3(ListX + 10f, 3f, -50f);
            toggle.AddComponent<BoxCollider2D>().size = Vector2.one;
            new GameObject("Icon").AddComponent<SpriteRenderer>().transform.SetParent(toggle.transform, false);
            toggle.AddComponent<UIButtonState>().changeSpriteInChild = true;
            game.Press(new Vector2(ListX + 10f, 3f));
            game.Release();
            toggle.SetActive(false);
            toggle.SetActive(true);
            game.Press(new Vector2(ListX + 10f, 3f));
            game.Release();
            Assert.Equal(Vector3.one, toggle.transform.localScale);

            RateUsPopUp popUp = UnityEngine.Object.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
            GameObject close = new GameObject("Close");
            close.transform.SetParent(popUp.transform, false);
            close.transform.localPosition = new Vector3(0, 3f, -1f);
            close.AddComponent<BoxCollider2D>().size = Vector2.one;
            close.AddComponent<UICloseButton>();
            // The close button, a child of the pop-up, removes the pop-up; the extra step lets the
            // destruction happen before the check.
            game.Press(close.transform.position);
            game.Release();
            Engine.Step();
            // Unity's == on a destroyed object is true against null, so this checks that the
            // pop-up is gone.
            Assert.True(popUp == null);
            popUp = UnityEngine.Object.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
            game.Press(popUp.transform.Find("RateUsNo").position);
            game.Release();
            Engine.Step();
            Assert.True(popUp == null);
            // Answering no leaves the rate-us state in the game's settings at ShowAgain.
            Assert.Equal((int)RateUsManager.PopUpStates.ShowAgain, GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.RateUSPopUpStates));

            UIListView list = NewList();
            List<string> clicked = new List<string>();
            EventHandler<EventArgs> listen = (sender, e) => clicked.Add(((Component)sender).name);
            UIBaseButton.ButtonClicked += listen;
            // Dragged 1 up over ten frames and left 3 s to settle, the drag itself clicks no row,
            // so the tap on Row2's current spot is the only click.
            Drag(0.5f, 1.5f, 10);
            Engine.Run(3f);
            game.Press(new Vector2(ListX, Rows(list).Find("Row2").position.y));
            game.Release();
            UIBaseButton.ButtonClicked -= listen;
            Assert.Equal(new[] { "Row2" }, clicked);
            UnityEngine.Object.Destroy(list.gameObject);
            UnityEngine.Object.Destroy(bubble);
            UnityEngine.Object.Destroy(toggle);
        }
    }
}

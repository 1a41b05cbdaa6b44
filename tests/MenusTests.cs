using System.Collections.Generic;
using System.Linq;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>The menus: achievements, comics, encyclopedia, collection, mini-game menu, level select, sliders.</summary>
    public class MenusTests : EngineTest
    {
        private static T Wire<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
                Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        private static Button Button(string name, Transform parent)
        {
            GameObject go = Make(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<Button>();
        }

        /// <summary>A loop slider of three items (each with its "Splash"), its next/prev buttons and the scaling viewer.</summary>
        private static LoopItemSlider Slider(Transform parent)
        {
            GameObject go = Make("Slider", parent);
            var pool = Make("Pool", go.transform);
            pool.SetActive(false);
            var items = new RectTransform[3];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = (RectTransform)Button("Item " + i, pool.transform).transform;
                Make("Splash", items[i]);
            }
            var scroll = Make("Scroll", go.transform).AddComponent<ScrollRect>();
            var slider = Wire(go.AddComponent<LoopItemSlider>(), "_listHolder", Make("List", scroll.transform).transform, "_buttons", items,
                "_scrollRect", scroll, "_onEndDrag", scroll.gameObject.AddComponent<EventTrigger>(),
                "_next", Button("Next", go.transform), "_prev", Button("Prev", go.transform));
            Wire(go.AddComponent<MainMenuLoopItemViewer>(), "_loopSlider", slider, "_scale", new RangeValueFloat(0.5f, 1f));
            return slider;
        }

        private static RectTransform Centre(LoopItemSlider slider)
        {
            return slider.ViewSlots.Single(s => s.GetComponent<Button>().interactable);
        }

        [Fact]
        public void LoopSliderMovesLeftAndRightWithOnlyTheCentreItemBigAndClickable()
        {
            GameObject root = Make("Root");
            root.SetActive(false);
            LoopItemSlider slider = Slider(root.transform);
            root.SetActive(true);
            var chosen = new List<int>();
            slider.Init(new UnityAction[] { () => chosen.Add(0), () => chosen.Add(1), () => chosen.Add(2) });
            Engine.Frame();

            Assert.Equal("Item-0", Centre(slider).name);
            Assert.Equal(1f, Centre(slider).localScale.x, 2);
            Assert.True(Centre(slider).Find("Splash").gameObject.activeSelf);
            Assert.Equal(0.5f, slider.ViewSlots[0].localScale.x, 2);

            EventSystem.Click(Engine.GetField<Button>(slider, "_next").gameObject);
            Engine.RunFor(0.5f);
            Assert.Equal(1, slider.CurrentSelectedItem);
            EventSystem.Click(Centre(slider).gameObject);

            EventSystem.Click(Engine.GetField<Button>(slider, "_prev").gameObject);
            Engine.RunFor(0.5f);
            EventSystem.Click(Engine.GetField<Button>(slider, "_prev").gameObject);
            Engine.RunFor(0.5f);
            Assert.Equal(2, slider.CurrentSelectedItem);   // wraps round
            EventSystem.Click(Centre(slider).gameObject);
            Assert.Equal(new[] { 1, 2 }, chosen);
        }

        [Fact]
        public void SelectLevelTurnsTheScreenAndGoesBackToTheMainMenu()
        {
            SceneManager.RegisterScene("MainMenu", () => { });
            GameObject go = Make("Select Level", null, false);
            go.SetActive(false);
            SelectLevelManager manager = go.AddComponent<SelectLevelManager>();
            Screen.orientation = ScreenOrientation.Portrait;
            go.SetActive(true);
            Engine.Frame();
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

            manager.Back();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}

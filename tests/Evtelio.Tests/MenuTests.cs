using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evtelio.UI;
using Services.VO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Evtelio.Tests
{
    public class MenuTests
    {
        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(field);
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Click(GameObject go)
        {
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// The menu part of the scene: MenuSwitcher with its 13 screens (MainMenue first), a pager
        /// with two slots on CategorySelection, and the three dialogs.
        /// </summary>
        static MenuSwitcher BuildMenu()
        {
            Engine.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "evtelio-menu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("EVTELIO_DATA", dir);
            LocalizationSupport.CurrentLanguage = SystemLanguage.English;

            var game = new GameObject("EvtelioGame").AddComponent<EvtelioGame>();
            game.ServiceProxy.OnInitialized = null;
            new GameObject("EventSystem", typeof(EventSystem), typeof(VRInputModule)).GetComponent<VRInputModule>().enabled = false;

            var root = new GameObject("Menu");
            root.SetActive(false);
            var menu = root.AddComponent<MenuSwitcher>();
            var screens = new GameObject[13];
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i] = Child(root, ((MenuSwitcher.Screen)i).ToString(), typeof(ViewController), typeof(UiGroupAnimator));
                Child(screens[i], "Title", typeof(Text));
            }
            foreach (var kind in new[] { VideoPager.ContentKind.Categories, VideoPager.ContentKind.Videos })
            {
                GameObject screen = screens[(int)(kind == VideoPager.ContentKind.Videos ? MenuSwitcher.Screen.VideoSelection : MenuSwitcher.Screen.CategorySelection)];
                Set(screen.AddComponent<VideoPager>(), "kind", kind);
                for (int i = 0; i < 2; i++)
                    Child(Child(screen, "Slot" + i, typeof(lanroLia_VideoObjectClick)), "Label", typeof(Text));
            }
            Child(screens[(int)MenuSwitcher.Screen.VideoDetail], "Preview", typeof(Image), typeof(PreviewImageSwitcher));

            var videoSetup = new GameObject("VideoSetup");
            videoSetup.SetActive(false);
            Set(videoSetup.AddComponent<lanroLia_WindowsUMPMoviePlayer>(), "ump", videoSetup.AddComponent<UniversalMediaPlayer>());
            Set(videoSetup.AddComponent<VideoSetup>(), "OverviewParent", Child(null, "Overview").transform);
            videoSetup.SetActive(true);

            var popup = Child(root, "Popup", typeof(UiGroupAnimator));
            var popupDialog = popup.AddComponent<PopupDialog>();
            var buttonPrefab = Child(null, "ButtonPrefab", typeof(Image), typeof(Button));
            Child(buttonPrefab, "Label", typeof(Text));
            Set(popupDialog, "Headline", Child(popup, "Headline", typeof(Text)).GetComponent<Text>());
            Set(popupDialog, "Description", Child(popup, "Description", typeof(Text)).GetComponent<Text>());
            Set(popupDialog, "buttonPref", buttonPrefab);
            Set(popupDialog, "buttongroup", Child(popup, "Buttons", typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>());
            Set(popupDialog, "groupAnimator", popup.GetComponent<UiGroupAnimator>());

            var cardboard = Child(root, "Cardboard", typeof(UiGroupAnimator));
            var cardboardDialog = cardboard.AddComponent<CardboardQuestion>();
            Set(cardboardDialog, "Description", Child(cardboard, "Description", typeof(Text)).GetComponent<Text>());
            Set(cardboardDialog, "groupAnimator", cardboard.GetComponent<UiGroupAnimator>());

            var qr = Child(root, "QRDialog", typeof(UiGroupAnimator));
            var qrDialog = qr.AddComponent<QRCodeFullsize>();
            Set(qrDialog, "QRCodeImage", Child(qr, "Image", typeof(Image)).GetComponent<Image>());
            Set(qrDialog, "groupAnimator", qr.GetComponent<UiGroupAnimator>());
            qr.SetActive(false);

            Set(menu, "Screens", screens);
            Set(menu, "langSelector", root.AddComponent<LanguageSelector>());
            Set(menu, "transCont", root.AddComponent<DataTransferController>());
            Set(menu, "videoDomeRenderer", root.AddComponent<Renderer>());
            Set(menu, "PopupDialog", popupDialog);
            Set(menu, "CardboardQuestionDialog", cardboardDialog);
            Set(menu, "QRCodeFullscreenDialog", qrDialog);
            root.SetActive(true);
            Engine.RunFrames(2);
            return menu;
        }

        static GameObject Screen(MenuSwitcher menu, MenuSwitcher.Screen screen)
        {
            return menu.transform.Find(screen.ToString()).gameObject;
        }

        [Fact]
        public void Pager_ShowsCategoriesAPageAtATime()
        {
            MenuSwitcher menu = BuildMenu();
            var categories = Enumerable.Range(1, 5).Select(i => new CategoryVO { Id = i, Title = "Category " + i }).ToList();
            typeof(Evtelio.Services.ServiceProxy).GetProperty("AvailableCategories").SetValue(EvtelioGame.Instance.ServiceProxy, categories);
            VideoPager pager = Screen(menu, MenuSwitcher.Screen.CategorySelection).GetComponent<VideoPager>();
            GameObject[] slots = { pager.transform.Find("Slot0").gameObject, pager.transform.Find("Slot1").gameObject };
            Func<int, string> label = i => slots[i].GetComponentInChildren<Text>(true).text;

            pager.loadData();
            pager.ShowPageImmediate(0, true);
            Assert.Equal(3, pager.PageCount);
            Assert.Equal(new[] { "Category 1", "Category 2" }, new[] { label(0), label(1) });

            pager.NextPage();
            pager.NextPage();
            Assert.Equal("Category 5", label(0));
            Assert.False(slots[1].activeSelf);

            pager.NextPage();
            Assert.Equal(2, pager.CurrentPage);
            pager.PreviousPage();
            Assert.Equal("Category 4", label(1));
            Assert.True(slots[1].activeSelf);
        }

        [Fact]
        public void Popup_CallsBackChosenButton_AutoClosesAndRefusesASecond()
        {
            MenuSwitcher menu = BuildMenu();
            var chosen = new List<string>();
            menu.ShowYesNoPopupDialog("Head", "Desc", () => chosen.Add("yes"), () => chosen.Add("no"));
            Engine.RunSeconds(1f);
            Assert.Throws<InvalidOperationException>(() => menu.ShowOKPopupDialog("Second", "Desc", null));

            Button[] buttons = menu.transform.Find("Popup").GetComponentsInChildren<Button>();
            Assert.Equal(new[] { "Yes", "No" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            Click(buttons[1].gameObject);
            Engine.RunSeconds(1f);
            Assert.Equal(new[] { "no" }, chosen);

            menu.ShowPopupDialog1B("Head", "Desc", "OK", () => chosen.Add("auto"), true);
            Engine.RunSeconds(2f);
            Assert.Equal(new[] { "no" }, chosen);
            Engine.RunSeconds(3f);
            Assert.Equal(new[] { "no", "auto" }, chosen);
        }

        [Fact]
        public void Back_ClosesTheOpenDialogFirst()
        {
            MenuSwitcher menu = BuildMenu();
            var popup = menu.transform.Find("Popup").GetComponent<PopupDialog>();
            var qr = menu.transform.Find("QRDialog").GetComponent<QRCodeFullsize>();
            bool called = false;
            menu.ShowOKPopupDialog("Head", "Desc", () => called = true);
            Engine.RunSeconds(1f);
            Assert.True(popup.IsOpen);
            menu.OnBackOrEscape();
            Engine.RunSeconds(1f);
            Assert.False(popup.IsOpen);
            Assert.False(called);

            menu.ShowQRCodeFullscreenDialog(new Texture2D(4, 4), Vector3.zero);
            Engine.RunSeconds(1f);
            Assert.True(qr.IsOpen);
            menu.OnBackOrEscape();
            Engine.RunSeconds(1f);
            Assert.False(qr.IsOpen);
            Assert.Equal(MenuSwitcher.Screen.MainMenue, menu.CurrentScreen);
        }

        [Fact]
        public void TappedCategoryAndVideo_OpenTheirScreens_AndBackWalksTheStack()
        {
            MenuSwitcher menu = BuildMenu();
            var proxy = EvtelioGame.Instance.ServiceProxy;
            typeof(Evtelio.Services.ServiceProxy).GetProperty("AvailableCategories").SetValue(proxy,
                new List<CategoryVO> { new CategoryVO { Id = 7, Title = "Water" }, new CategoryVO { Id = 8, Title = "Fire" } });
            typeof(Evtelio.Services.ServiceProxy).GetProperty("AvailableCoasterProducts").SetValue(proxy, new[] { "Ride A", "Ride B", "Ride C" }
                .Select((title, i) => new ProductVO { Id = i + 1, Title = title, State = ProductVO.ProductState.Published, Categories = new List<int> { i == 1 ? 8 : 7 } }).ToList());
            Func<MenuSwitcher.Screen, int, GameObject> slot = (screen, i) => Screen(menu, screen).transform.Find("Slot" + i).gameObject;

            menu.SwitchMenu(MenuSwitcher.Screen.CategorySelection);
            Engine.RunSeconds(1f);
            Assert.Equal("Water", slot(MenuSwitcher.Screen.CategorySelection, 0).GetComponentInChildren<Text>().text);
            Click(slot(MenuSwitcher.Screen.CategorySelection, 0));
            Engine.RunSeconds(1f);
            Assert.Equal(MenuSwitcher.Screen.VideoSelection, menu.CurrentScreen);
            Assert.Equal("Ride C", slot(MenuSwitcher.Screen.VideoSelection, 1).GetComponentInChildren<Text>().text);

            Click(slot(MenuSwitcher.Screen.VideoSelection, 1));
            Engine.RunSeconds(1f);
            Assert.Equal(MenuSwitcher.Screen.VideoDetail, menu.CurrentScreen);
            Assert.Equal("Ride C", VideoSetup.Instance.CurrentProduct.Title);
            Assert.Equal("Ride C", PreviewImageSwitcher.Instance.CurrentVideo.Title);

            var walked = new List<MenuSwitcher.Screen>();
            for (int i = 0; i < 3; i++)
            {
                menu.OnBackOrEscape();
                Engine.RunSeconds(1f);
                walked.Add(menu.CurrentScreen);
            }
            Assert.Equal(new[] { MenuSwitcher.Screen.VideoSelection, MenuSwitcher.Screen.CategorySelection, MenuSwitcher.Screen.MainMenue }, walked);
            Assert.False(Screen(menu, MenuSwitcher.Screen.VideoDetail).activeSelf);
        }
    }
}

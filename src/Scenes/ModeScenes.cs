// Stands in for Unity's scene files of the two play modes, which are not in this repository: builds their object trees
// in code (cameras, guitar, strings, metronome, GUI), with the inspector values and inspector-wired events.
using System;
using Torvotor.Guitar;
using Torvotor.NorbeNix;
using Torvotor.Utils;
using Torvotor.Utils.Localization;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Scenes
{
    /// <summary>
    /// Builds each scene's object tree in code through a fresh SceneBuilder. Objects are added by
    /// slash-separated paths, each parent before its children, and component fields are set by hand
    /// after each Add.
    /// </summary>
    public static class ModeScenes
    {
        // The chord mode camera shows 20.48 units across (ChordModeCamera) on a 16:9 screen.
        const float ChordCameraY = -2.2f;
        /// <summary>
        /// Half the view height: 2 × 5.76 = 11.52 units high, and 11.52 × 16/9 gives the 20.48
        /// across. The solo mode camera starts at this size too, keeps it as its scene size, and
        /// grows past it only when the strings need more room.
        /// </summary>
        const float ChordCameraSize = 5.76f;

        /// <summary>
        /// Prefabs are registered first. Each scene is registered under its GameManager.Scenes
        /// member's name, e.g. "SoloModeScene", so renaming a member changes its key.
        /// </summary>
        public static void Register()
        {
            Prefabs.Register();
            Engine.RegisterScene(GameManager.Scenes.ChordModeScene.ToString(), ChordModeScene);
            Engine.RegisterScene(GameManager.Scenes.SoloModeScene.ToString(), SoloModeScene);
            Engine.RegisterScene(GameManager.Scenes.CreditsScene.ToString(), CreditsScene);
            Engine.RegisterScene(GameManager.Scenes.MoreAppsScene.ToString(), MoreAppsScene);
        }

        /// <summary>
        /// Chord mode: the camera is lowered to y −2.2, followed by the strings, the chords panel
        /// and a GUI with a strumming menu.
        /// </summary>
        static void ChordModeScene()
        {
            SceneBuilder builder = new SceneBuilder();
            // The chord mode's camera also carries the chord and strumming controllers, and the
            // strumming controller is fetched from "Main Camera" further down.
            builder.MainCamera(ChordCameraY, ChordCameraSize, typeof(ChordModeCamera), typeof(ChordsModeController), typeof(StrummingController));
            CameraChildren(builder);
            GuitarModel(builder);

            builder.Add("Strings", 0, 0, typeof(BoxCollider2D), typeof(PressGesture), typeof(SimplePanGesture), typeof(ChordModeTouchScript));
            for (int i = 0; i < 6; i++)
            {
                // Strings run from x −10 to 5 and sit 1.3 apart: String0 at y 1, String5 at 1 − 5
                // × 1.3 = −5.5.
                float y = 1f - i * 1.3f;
                GuitarString guitarString = builder.Add("Strings/String" + i, 0, y, typeof(LineRenderer), typeof(GuitarString)).GetComponent<GuitarString>();
                guitarString.startPosition = new Vector3(-10f, y, 0);
                guitarString.endPosition = new Vector3(5f, y, 0);
                guitarString.GetComponent<LineRenderer>().material = new Material();
            }

            ChordsPanel(builder);

            // The extra "ChordsLibrary" item goes after the five common menu items, at x 9.
            GUI(builder, typeof(ChordModeGUIManager), "ChordsLibrary");
            StrummingController strummingController = builder.Get<StrummingController>("Main Camera");
            builder.Add("Main Camera/GUI/StrummingMenu", -9.2f, -5f);
            SceneBuilder.Animate(builder.Get<Transform>("Main Camera/GUI/StrummingMenu").gameObject, "StrummingMenuOpen");
            builder.Button<UIStrummingMenuButton>("Main Camera/GUI/StrummingMenu/StrummingMenuButton", 0, 0);
            // Five buttons sit at x 1.5 to 7.5 in the strumming menu. name is declared inside the
            // loop body, so each delegate captures its own string, Strumming1Button to
            // Strumming5Button, rather than the last one.
            for (int i = 1; i <= 5; i++)
            {
                string name = "Strumming" + i + "Button";
                GameObject button = builder.Touchable("Main Camera/GUI/StrummingMenu/" + name, 1.5f * i, 0);
                SceneBuilder.Wire(button, delegate { strummingController.ButtonClick(name); }, strummingController.ButtonReleased);
            }
        }

        static void ChordsPanel(SceneBuilder builder)
        {
            GameObject panel = builder.Add("ChordsPanel", 7.74f, -2.4f, -5f, typeof(ScreenRelativePosition), typeof(ChordsPanel));
            panel.GetComponent<ScreenRelativePosition>().verticalMargin = Torvotor.Guitar.ChordsPanel.oneLineMargin;
            panel.GetComponent<ScreenRelativePosition>().horizontalMargin = 5.96f;
            // All MAX_CHORD_BUTTONS_COUNT buttons start at the same place and with empty labels.
            for (int i = 0; i < Torvotor.Guitar.ChordsPanel.MAX_CHORD_BUTTONS_COUNT; i++)
            {
                builder.LabelledButton<ChordButton>("ChordsPanel/ChordButton" + i, Torvotor.Guitar.ChordsPanel.firstLineXPosition, 0, "", 1.6f, 1.5f);
            }

            builder.Add("ChordsPanel/ChordsLibraryPanel", 0, 0);
            // The key list sits at x −15 and the name list at −13; each gets one template
            // LibButton, built in LibraryList.
            LibraryList(builder, "ChordsPanel/ChordsLibraryPanel/KeysLibraryList", -15f, ChordLibraryUIList.ListTypes.KeyNote, ChordLibraryButton.ButtonTypes.KeyNote);
            LibraryList(builder, "ChordsPanel/ChordsLibraryPanel/NamesLibraryList", -13f, ChordLibraryUIList.ListTypes.Name, ChordLibraryButton.ButtonTypes.Name);
            builder.LabelledButton<ChordLibraryEditButton>("ChordsPanel/ChordsLibraryPanel/Add", -11f, 1f, "Add").buttonType = ChordLibraryEditButton.ButtonTypes.Add;
            builder.LabelledButton<ChordLibraryEditButton>("ChordsPanel/ChordsLibraryPanel/Delete", -11f, -1f, "Delete").buttonType = ChordLibraryEditButton.ButtonTypes.Delete;

            // The small guitar is scaled to a quarter of its 56 by 5 sprite, with one finger
            // marker per string under a Fingers child at z −1.
            GameObject smallGuitar = builder.Add("ChordsPanel/ChordsLibraryPanel/SmallGuitar", -6f, 4.2f, typeof(SpriteRenderer), typeof(ChordsModeSmallGuitar));
            smallGuitar.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            smallGuitar.GetComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("SmallGuitar", 56f, 5f);
            builder.Add("ChordsPanel/ChordsLibraryPanel/SmallGuitar/Fingers", 0, 0, -1f);
            for (int i = 0; i < 6; i++)
            {
                builder.Add("ChordsPanel/ChordsLibraryPanel/SmallGuitar/Fingers/Finger" + i, 0, 0, typeof(SpriteRenderer), typeof(FingerPosition))
                    .GetComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("Finger", 0.6f, 0.6f);
            }
        }

        static void LibraryList(SceneBuilder builder, string path, float x, ChordLibraryUIList.ListTypes listType, ChordLibraryButton.ButtonTypes buttonType)
        {
            ChordLibraryUIList list = builder.Add(path, x, 0, typeof(ChordLibraryUIList)).GetComponent<ChordLibraryUIList>();
            list.listType = listType;
            // The list's touch area is set to 1.6 by 7.2 units; only one LibButton is built, under
            // List.
            list.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 7.2f);
            list.startYLocal = 3.15f;
            builder.Add(path + "/List", 0, 0);
            builder.LabelledButton<ChordLibraryButton>(path + "/List/LibButton", 0, 0, "", 1.4f, 0.9f).buttonType = buttonType;
        }

        static void SoloModeScene()
        {
            SceneBuilder builder = new SceneBuilder();
            // Starts at y 0 with the chord mode's size; SoloModeCamera.Start then resets the size
            // and y for the GUI state and moves x to the nut.
            builder.MainCamera(0, ChordCameraSize, typeof(SoloModeCamera));
            CameraChildren(builder);
            GuitarModel guitarModel = GuitarModel(builder);

            // Strings start at the nut, and the neck ends at the last fret, index fretsCount − 1.
            float startX = guitarModel.nutPositionX;
            float endX = guitarModel.FretsScreenPositionsX[guitarModel.fretsCount - 1];
            // the strings run on past the last fret to the bridge (the frets' spacings summed without end), so that
            // GuitarString's points reach past the view at the neck's far end
            float bridgeX = startX + guitarModel.firstFretLength / (1f - Torvotor.Guitar.GuitarModel.fretDistanceRatio);
            builder.Add("Strings", 0, 0, typeof(BoxCollider2D), typeof(PressGesture), typeof(SimplePanGesture), typeof(ReleaseGesture), typeof(SoloModeStringsTouch));
            // The touch area spans the nut to the last fret with 2 units spare at each end and is
            // 8 high. For startX 0 and endX 20 it is 24 wide, centred at 10, covering −2 to 22.
            builder.Get<BoxCollider2D>("Strings").size = new Vector2(endX - startX + 4f, 8f);
            builder.Get<BoxCollider2D>("Strings").offset = new Vector2((startX + endX) / 2f, 0);
            for (int i = 0; i < 6; i++)
            {
                GuitarString guitarString = builder.Add("Strings/String" + i, 0, 0, typeof(LineRenderer), typeof(GuitarString)).GetComponent<GuitarString>();
                // Strings fan out: at the nut they are 0.8 apart (String0 at 2.0, String5 at
                // −2.0), at the bridge 1.1 apart (2.75 to −2.75). SoloModeCamera takes the largest
                // |y|, 2.75, as the strings' half span, so its board half height is 2.75 × 1.2 =
                // 3.3.
                guitarString.startPosition = new Vector3(startX, 0.8f * (2.5f - i), 0);
                guitarString.endPosition = new Vector3(bridgeX, 1.1f * (2.5f - i), 0);
                guitarString.GetComponent<LineRenderer>().material = new Material();
            }

            // No extra items, so the solo mode menu has only the five common ones.
            GUI(builder, typeof(SoloModeGUIManager));
            builder.Add("Main Camera/GUI/GuiState", 9.2f, 3.6f);
            SceneBuilder.Animate(builder.Get<Transform>("Main Camera/GUI/GuiState").gameObject, "GuiStateChange");
            // Its action is handled by SoloModeGUIManager, which toggles the GUI state in the
            // settings.
            builder.Button<ChangeSoloModeGUIStateButton>("Main Camera/GUI/GuiState/ChangeSoloModeGUIStateButton", 0, 0).buttonClickAction = GUIModel.GuiActions.ChangeSoloModeGUIState;
            // Only the direction is set on these two; SoloModeCamera.MoveCameraButtonHandler reads
            // it, together with the move type, from the pressed button.
            MoveCameraButton left = builder.Button<MoveCameraButton>("Main Camera/GUI/MoveCameraLeftButton", -9.2f, -5f);
            left.cameraMoveDirection = SoloModeCamera.CameraMoveDirection.Left;
            MoveCameraButton right = builder.Button<MoveCameraButton>("Main Camera/GUI/MoveCameraRightButton", 9.2f, -5f);
            right.cameraMoveDirection = SoloModeCamera.CameraMoveDirection.Right;
        }

        /// <summary>
        /// What both mode cameras hold: the message container, the metronome and the GUI root.
        /// </summary>
        static void CameraChildren(SceneBuilder builder)
        {
            builder.Add("Main Camera/UIMessageContainer", 0, 0, 20f);
            Metronome(builder);
        }

        static GuitarModel GuitarModel(SceneBuilder builder)
        {
            // Its effect, name info and message objects are loaded from Resources by name, and
            // guitarName carries a localization key rather than text.
            GuitarModel guitarModel = builder.Add("GuitarModel", 0, 0, typeof(GuitarModel)).GetComponent<GuitarModel>();
            guitarModel.stringEffect = Resources.Load<StringEffect>("StringEffect");
            guitarModel.fretNameInfo = Resources.Load<FretNameInfo>("FretNameInfo");
            guitarModel.messageInfo = Resources.Load<UIMessage>("UIMessage");
            guitarModel.guitarName = Localized("Guitar name");
            // Sparkles of the Guitar effect type hang under the guitar model; the GUI root gets
            // its own of the Gui type.
            builder.Add("GuitarModel/GuitarSparkles", 0, 0, typeof(ParticleSystem), typeof(FxManager)).GetComponent<FxManager>().fxType = FxSettingsManager.FxTypes.Guitar;
            return guitarModel;
        }

        /// <summary>
        /// The GUI root with the scene's GUI manager, the down menu and the play mode button.
        /// </summary>
        static void GUI(SceneBuilder builder, Type guiManager, params string[] extraMenuItems)
        {
            // The GUI root sits at z 90 under the camera and holds the scene's GUI manager, passed
            // in by type.
            builder.Add("Main Camera/GUI", 0, 0, 90f, guiManager);
            builder.Add("Main Camera/GUI/GuiSparkles", 0, 0, typeof(ParticleSystem), typeof(FxManager)).GetComponent<FxManager>().fxType = FxSettingsManager.FxTypes.Gui;
            builder.Add("Main Camera/GUI/DownMenu", -9.2f, 5f);
            SceneBuilder.Animate(builder.Get<Transform>("Main Camera/GUI/DownMenu").gameObject, "DownMenuOpen");
            // In SoloModeGUIManager this action closes the settings panel.
            builder.Button<UIDownMenuButton>("Main Camera/GUI/DownMenu/DownMenuButton", 0, 0).buttonClickAction = GUIModel.GuiActions.DownMenuButton;

            // Menu items are placed 1.5 apart starting at x 1.5: Settings 1.5, MoreApps 3, AboutUs
            // 4.5, Survey 6, AutoRotation 7.5, then any extras from 9.
            string[] items = { "Settings", "MoreApps", "AboutUs", "Survey", "AutoRotation" };
            float x = 1.5f;
            foreach (string item in items)
            {
                MenuItem(builder, item, x);
                x += 1.5f;
            }
            foreach (string item in extraMenuItems)
            {
                MenuItem(builder, item, x);
                x += 1.5f;
            }
            // Found by path, so it relies on MenuItem having just built the "AutoRotation" item.
            AutorotationButtonController autorotation = builder.Get<Transform>("Main Camera/GUI/DownMenu/AutoRotation").gameObject.AddComponent<AutorotationButtonController>();
            autorotation.OnSprite = SceneBuilder.Blank("AutoRotationOn");
            autorotation.OffSprite = SceneBuilder.Blank("AutoRotationOff");

            // One button serves both modes, so it carries both sprites and both localized names.
            PlayModeButton playModeButton = builder.LabelledButton<PlayModeButton>("Main Camera/GUI/PlayModeButton", 9.2f, 5f, "");
            playModeButton.buttonClickAction = GUIModel.GuiActions.ChangePlayMode;
            playModeButton.soloModeSprite = SceneBuilder.Blank("SoloMode");
            playModeButton.chordModeSprite = SceneBuilder.Blank("ChordMode");
            playModeButton.soloModeString = Localized("Solo mode");
            playModeButton.chordModeString = Localized("Chord mode");
        }

        static void MenuItem(SceneBuilder builder, string action, float x)
        {
            // Each item name must spell a GuiActions member exactly, or Enum.Parse throws an
            // ArgumentException while the scene is built.
            builder.Button<UIButtonSceneManagerClick>("Main Camera/GUI/DownMenu/" + action, x, 0).buttonClickAction =
                (GUIModel.GuiActions)Enum.Parse(typeof(GUIModel.GuiActions), action);
        }

        /// <summary>
        /// The metronome, the same in both modes: the closed icon, the close side, the dark background and the panel.
        /// </summary>
        static void Metronome(SceneBuilder builder)
        {
            const string root = "Main Camera/Metronome";
            // MetronomeManagerScript shares the root with Metronome, so its GetComponentInChildren
            // finds the MetronomGUIController built below.
            Metronome metronome = builder.Add(root, 0, 0, 70f, typeof(Metronome), typeof(MetronomeManagerScript)).GetComponent<Metronome>();
            metronome.locScale = 1f;

            // This place is only a start: Metronome.Start moves the icon to its stored position.
            GameObject metronomOFF = builder.Button<MetOFF_LongPressScript>(root + "/metronomOFF", -9.4f, 3.5f).gameObject;
            metronomOFF.AddComponent<LongPressGesture>();
            metronomOFF.AddComponent<ReleaseGesture>();
            metronomOFF.AddComponent<SimplePanGesture>();
            metronome.metronomOFF = metronomOFF.transform;

            // Metronome.Start scales this close side to zero.
            metronome.closeSide = builder.Add(root + "/closeSide", 8.5f, 4f, -1f).transform;
            // The close button gets CloseClick added beside its UIButtonClick.
            builder.Button<UIButtonClick>(root + "/closeSide/close", 0, 0).gameObject.AddComponent<CloseClick>();

            GameObject background = builder.Add(root + "/Background", 0, 0, 10f, typeof(SpriteRenderer), typeof(BoxCollider2D));
            background.GetComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("MetronomeBackground", 40f, 30f);
            background.GetComponent<BoxCollider2D>().size = new Vector2(40f, 30f);
            // Starts inactive; Metronome.Start also deactivates it and makes its colour fully
            // transparent.
            background.SetActive(false);
            metronome.backgroundCollider = background;
            metronome.backgroundSpriteRenderer = background.GetComponent<SpriteRenderer>();

            metronome.metronomeGUI = builder.Add(root + "/metronomeGUI", 0, 0, -1f).transform;
            // The same scale Metronome.Start sets, so the panel starts shrunk.
            metronome.metronomeGUI.localScale = new Vector3(0.01f, 0.01f, 1f);
            const string gui = root + "/metronomeGUI/MetronomGUI";
            MetronomGUIController controller = builder.Add(gui, 0, 0, typeof(MetronomGUIController)).GetComponent<MetronomGUIController>();

            builder.Add(gui + "/MeterPlay_Side", -4f, 0);
            builder.Add(gui + "/MeterPlay_Side/ChangeMusic", 0, 3f);
            for (int i = 0; i < 3; i++)
            {
                // not scaled down on press: the controller marks the chosen sound by its button's scale of 1.3
                builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/ChangeMusic/changeMusic" + i, -1.5f + 1.5f * i, 0).scaleDown = false;
            }
            builder.Button<UIButtonState>(gui + "/MeterPlay_Side/play", 0, -3f);
            builder.Add(gui + "/MeterPlay_Side/Meter", 0, 0.5f);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/frame_metrumUp", 0, 0.7f);
            builder.Label(gui + "/MeterPlay_Side/Meter/frame_metrumUp/metrumUp_txt", 0, 0);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/frame_metrumDown", 0, -0.7f);
            builder.Label(gui + "/MeterPlay_Side/Meter/frame_metrumDown/metrumDown_txt", 0, 0);
            builder.Label(gui + "/MeterPlay_Side/Meter/metrum5_txt", 2.8f, 0);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/arrow_up_metrumUp", -1.5f, 0.7f);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/arrow_down_metrumUp", 1.5f, 0.7f);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/arrow_up_metrumDown", -1.5f, -0.7f);
            builder.Button<UIButtonClick>(gui + "/MeterPlay_Side/Meter/arrow_down_metrumDown", 1.5f, -0.7f);

            builder.Add(gui + "/TapVolume_Side", 4f, 0);
            // Its path below the controller must stay "TapVolume_Side/SliderTempo", because
            // MetronomeManagerScript.UpdateTempo finds it by that path; the range is 20 to 240.
            Slider tempo = builder.Slider(gui + "/TapVolume_Side/SliderTempo", 0, 2f, 20, 240, true);
            // Setting the slider's value from code, as UpdateTempo does, also raises
            // onValueChanged when the value changes, so SliderTempoChange runs then too.
            tempo.onValueChanged.AddListener(delegate { controller.SliderTempoChange(); });
            builder.Label(gui + "/TapVolume_Side/SliderTempo/tempoValue_txt", 0, 0.7f);
            builder.Label(gui + "/TapVolume_Side/tempoName_Txt", 0, 3.2f);
            RepeatButton(builder, gui + "/TapVolume_Side/arrow_up", 2.3f, 2f, MetronomGUIController.SliderValuesTypes.tempo, MetronomGUIController.Directions.up);
            RepeatButton(builder, gui + "/TapVolume_Side/arrow_down", -2.3f, 2f, MetronomGUIController.SliderValuesTypes.tempo, MetronomGUIController.Directions.down);
            builder.Button<UIButtonClick>(gui + "/TapVolume_Side/tap_button", 0, 0, 2f, 1.2f);
            Slider volume = builder.Slider(gui + "/TapVolume_Side/SliderVolume", 0, -2f, 0, 1, false);
            volume.onValueChanged.AddListener(delegate { controller.SliderVolumeChange(); });
            RepeatButton(builder, gui + "/TapVolume_Side/plus", 2.3f, -2f, MetronomGUIController.SliderValuesTypes.volume, MetronomGUIController.Directions.up);
            RepeatButton(builder, gui + "/TapVolume_Side/minus", -2.3f, -2f, MetronomGUIController.SliderValuesTypes.volume, MetronomGUIController.Directions.down);
        }

        /// <summary>
        /// Builds an arrow that steps a slider value: a LongPressGesture plus a
        /// DoubleTap_LongPressScript told which slider to step and in which direction.
        /// </summary>
        static void RepeatButton(SceneBuilder builder, string path, float x, float y, MetronomGUIController.SliderValuesTypes type, MetronomGUIController.Directions direction)
        {
            GameObject button = builder.Button<UIButtonClick>(path, x, y).gameObject;
            button.AddComponent<LongPressGesture>();
            DoubleTap_LongPressScript script = button.AddComponent<DoubleTap_LongPressScript>();
            script.type = type;
            script.direction = direction;
        }

        static void CreditsScene()
        {
            SceneBuilder builder = new SceneBuilder();
            // The credits and more apps scenes use a plain camera of size 5.12.
            builder.MainCamera(0, 5.12f);
            GameObject credits = builder.Add("Credits", 0, 0, typeof(BoxCollider2D), typeof(CreditsGUIManager));
            credits.GetComponent<BoxCollider2D>().size = new Vector2(20f, 10f);
            CreditsText(builder, "Credits/UICreditsText", 12f, "Guitar\nProgramming, sound and graphics: Torvotor");
            CreditsText(builder, "Credits/UICredits2Text", 14f, "Thank you for playing!");
            string[] buttons = { "UIBackButton", "UITorvotorButton", "UIFacebookButton", "UIRateUsButton" };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Labels come from the names: Substring(2) drops "UI" and Replace drops "Button",
                // so "UIBackButton" reads "Back"; the buttons sit 2 apart from x −8 to −2.
                builder.LabelledButton<UIButtonClick>("Credits/" + buttons[i], -8f + i * 2f, 4f, buttons[i].Substring(2).Replace("Button", ""), 1.8f, 1f);
            }
        }

        static void CreditsText(SceneBuilder builder, string path, float verticalMargin, string text)
        {
            ScreenRelativePosition position = builder.Add(path, 0, 0, typeof(ScreenRelativePosition)).GetComponent<ScreenRelativePosition>();
            position.verticalMargin = verticalMargin;
            position.horizontalMargin = 3f;
            // The text goes on the same object that ScreenRelativePosition places.
            position.gameObject.AddComponent<Text>().text = text;
        }

        static void MoreAppsScene()
        {
            SceneBuilder builder = new SceneBuilder();
            builder.MainCamera(0, 5.12f);
            builder.Add("MoreApps", 0, 0, typeof(MoreAppsGUIManager));
        }

        static LocalizedString Localized(string key)
        {
            // Only the key is set; turning it into text is left to LocalizedString.
            LocalizedString localizedString = new LocalizedString();
            localizedString.key = key;
            return localizedString;
        }
    }
}

// Stands in for Unity's prefab files, which are not in this repository: each builder makes the prefab's object tree
// with the components and inspector values the scripts need (placeholder sprites, no art).
using System;
using Torvotor.Guitar;
using Torvotor.NorbeNix;
using Torvotor.Utils;
using Torvotor.Utils.Localization;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Scenes
{
    /// <summary>
    /// Each builder makes a fresh SceneBuilder, so paths such as "StringEffect/Sparks" resolve only
    /// among objects made in that same call, and only the root comes back to the caller.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Pairs each prefab name with the method that builds it. The two settings-panel names
        /// share SettingsPanel and differ only in the chordMode flag, which a delegate passes in.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterPrefab("StringEffect", StringEffect);
            Engine.RegisterPrefab("FretNameInfo", FretNameInfo);
            Engine.RegisterPrefab("UIMessage", UIMessage);
            Engine.RegisterPrefab("LoadingScreen", LoadingScreen);
            Engine.RegisterPrefab("ExitPopUp", ExitPopUp);
            Engine.RegisterPrefab("RateUsPopUp", RateUsPopUp);
            Engine.RegisterPrefab("MoreAppsGUIAndroid", MoreAppsGUIAndroid);
            Engine.RegisterPrefab("UI/ChordModeSettingsPanel", delegate { return SettingsPanel(true); });
            Engine.RegisterPrefab("UI/SoloModeSettingsPanel", delegate { return SettingsPanel(false); });
        }

        static GameObject StringEffect()
        {
            SceneBuilder builder = new SceneBuilder();
            // The root is made before its child because SceneBuilder.Add looks up the parent path
            // among the objects it has already made.
            GameObject root = builder.Add("StringEffect", 0, 0, typeof(StringEffect));
            builder.Add("StringEffect/Sparks", 0, 0, typeof(ParticleSystem));
            return root;
        }

        static GameObject FretNameInfo()
        {
            SceneBuilder builder = new SceneBuilder();
            // The root sits at local z -8. Its Text child, placed at 0,0, keeps that depth through
            // its parent.
            GameObject root = builder.Add("FretNameInfo", 0, 0, -8f, typeof(FretNameInfo));
            // No text argument is given, so the label starts empty.
            builder.Label("FretNameInfo/Text", 0, 0);
            return root;
        }

        static GameObject UIMessage()
        {
            SceneBuilder builder = new SceneBuilder();
            GameObject root = builder.Add("UIMessage", 0, 0, typeof(UIMessage));
            // The Animation gets a single empty AnimationClip named MessageShow.
            SceneBuilder.Animate(root, "MessageShow");
            builder.Label("UIMessage/Text", 0, 0);
            return root;
        }

        static GameObject LoadingScreen()
        {
            SceneBuilder builder = new SceneBuilder();
            GameObject root = builder.Add("LoadingScreen", 0, 0, typeof(LoadingScreenController));
            // The background is a blank 20.48 by 15.36 sprite at local z 50. LoadingText and logo
            // are parented under bg, so they inherit that depth.
            builder.Add("LoadingScreen/bg", 0, 0, 50f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("bg", 20.48f, 15.36f);
            builder.Label("LoadingScreen/bg/LoadingText", 0, -2f, "Loading...");
            builder.Add("LoadingScreen/bg/logo", 0, 1f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("logo", 4f, 2f);
            return root;
        }

        static GameObject ExitPopUp()
        {
            // The buttons come in name/title pairs: Yes/Yes, No/No, RateUs/Rate us. Each name
            // becomes the button's object name.
            return PopUp<ExitPopUp>("Do you want to quit?", "Yes", "Yes", "No", "No", "RateUs", "Rate us");
        }

        static GameObject RateUsPopUp()
        {
            return PopUp<RateUsPopUp>("Do you like the game? Rate us!", "RateUsYes", "Rate now", "RateUsDont", "Never", "RateUsNo", "Later");
        }

        /// <summary>
        /// A pop-up with a question and three buttons (names and titles given in pairs) that pass their names to it.
        /// </summary>
        static GameObject PopUp<T>(string question, params string[] buttons) where T : Component
        {
            SceneBuilder builder = new SceneBuilder();
            // The root is named after the component type, such as ExitPopUp, so the child paths
            // below are built from root.name.
            GameObject root = builder.Add(typeof(T).Name, 0, 0, typeof(T));
            builder.Label(root.name + "/Question", 0, 1.5f, question);
            // The loop steps by 2 over the name/title pairs, so the params array needs an even
            // length or buttons[i + 1] indexes past its end.
            for (int i = 0; i < buttons.Length; i += 2)
            {
                // With i at 0, 2 and 4, the three buttons land at x = -2, 0 and 2 on the same row.
                builder.LabelledButton<UIButtonPopUp>(root.name + "/" + buttons[i], -2f + i, 0, buttons[i + 1]);
            }
            return root;
        }

        static GameObject MoreAppsGUIAndroid()
        {
            SceneBuilder builder = new SceneBuilder();
            // The root has only its Transform and sits at local z -10.
            GameObject root = builder.Add("MoreAppsGUIAndroid", 0, 0, -10f);
            builder.LabelledButton<UIButtonClick>("MoreAppsGUIAndroid/UIBackButton", -8f, 4f, "Back");
            string[] apps = { "dino", "best_metronome", "best_piano", "piano_lessons_hits", "electric_guitar_pro", "classic_guitar", "lion" };
            for (int i = 0; i < apps.Length; i++)
            {
                // The buttons form four columns 4 apart. Apps 0–3 go at y 1 with x -6, -2, 2 and
                // 6, and apps 4–6 go at y -2 (integer i / 4 is 1) with x -6, -2 and 2. Each button
                // is 3 by 2.
                builder.LabelledButton<UIButtonClick>("MoreAppsGUIAndroid/" + apps[i], -6f + (i % 4) * 4f, 1f - (i / 4) * 3f, apps[i], 3f, 2f);
            }
            return root;
        }

        static GameObject SettingsPanel(bool chordMode)
        {
            SceneBuilder builder = new SceneBuilder();
            // The root carries ScreenRelativePosition and SettingsPanel at local z -40. Its
            // background sprite is added next as a blank 7 by 8.
            GameObject root = builder.Add("SettingsPanel", 0, 0, -40f, typeof(ScreenRelativePosition), typeof(SettingsPanel));
            root.AddComponent<SpriteRenderer>().sprite = SceneBuilder.Blank("SettingsPanelBackground", 7f, 8f);

            // The Tempo group holds a title and a TempoSlider holder. The slider sits three levels
            // down at 0,0, so it shares the group's origin at -3.5, -0.8.
            builder.Add("SettingsPanel/Tempo", -3.5f, -0.8f);
            builder.Label("SettingsPanel/Tempo/Title", -2f, 0, "Tempo");
            builder.Add("SettingsPanel/Tempo/TempoSlider", 0, 0);
            // Tempo takes whole numbers from 20 to 240. The two volume sliders below take any
            // value from -80 to 0.
            SliderSetting(builder, "SettingsPanel/Tempo/TempoSlider/Slider", 0, 0, 20, 240, true, Settings.SettingsValuesNames.Tempo);
            builder.Label("SettingsPanel/MasterVolumeTitle", -5.5f, -1.6f, "Master volume");
            SliderSetting(builder, "SettingsPanel/MasterVolume", -3.5f, -1.6f, -80, 0, false, Settings.SettingsValuesNames.MasterVolume);
            builder.Label("SettingsPanel/GuitarVolumeTitle", -5.5f, -2.4f, "Guitar volume");
            SliderSetting(builder, "SettingsPanel/GuitarVolume", -3.5f, -2.4f, -80, 0, false, Settings.SettingsValuesNames.GuitarVolume);

            // Each Tick lowers y by 0.8 after placing its row. The rows run -3.2, -4.0 and -4.8,
            // then chord mode adds one row at -5.6, putting SpecialEffects at -6.4. Solo mode adds
            // rows at -5.6 and -6.4, putting SpecialEffects at -7.2.
            float y = -3.2f;
            Tick(builder, "Vibrations", "Vibrations", ref y);
            Tick(builder, "FretSoundNames", "Fret sound names", ref y);
            // Only the Metronome tick also gets a click action.
            Tick(builder, "Metronome", "Metronome", ref y).buttonClickAction = GUIModel.GuiActions.Metronome;
            if (chordMode)
            {
                Tick(builder, "ChordModeChordsSlideSounds", "Chord slide sounds", ref y);
            }
            else
            {
                Tick(builder, "StringPull", "String pull", ref y);
                Tick(builder, "StringSlideSounds", "String slide sounds", ref y);
            }

            // SpecialEffects is a plain Button with no label text. Its title is a LocalizedString
            // holding the key "Special effects", and its Text child starts empty.
            FxTextSettings fx = builder.Button<FxTextSettings>("SettingsPanel/SpecialEffects", -3.5f, y, 6f, 0.7f);
            fx.title = new LocalizedString();
            fx.title.key = "Special effects";
            builder.Label("SettingsPanel/SpecialEffects/Text", 0, 0);
            return root;
        }

        static void SliderSetting(SceneBuilder builder, string path, float x, float y, float min, float max, bool wholeNumbers, Settings.SettingsValuesNames settingsValueName)
        {
            // The SliderSettings component ties the slider to one settings value.
            builder.Slider(path, x, y, min, max, wholeNumbers).gameObject.AddComponent<SliderSettings>().settingsValueName = settingsValueName;
        }

        static UIButtonSettingsTick Tick(SceneBuilder builder, string settingName, string title, ref float y)
        {
            // settingName serves both as the object name under SettingsPanel and as the enum
            // member name.
            UIButtonSettingsTick tick = builder.LabelledButton<UIButtonSettingsTick>("SettingsPanel/" + settingName, -3.5f, y, title, 6f, 0.7f);
            // Enum.Parse throws ArgumentException if settingName is not a member of
            // SettingsValuesNames.
            tick.settingsValueName = (Settings.SettingsValuesNames)Enum.Parse(typeof(Settings.SettingsValuesNames), settingName);
            // Lowering the shared y through ref places the caller's next row, and finally
            // SpecialEffects, 0.8 lower.
            y -= 0.8f;
            return tick;
        }
    }
}

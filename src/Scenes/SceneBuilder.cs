// Stands in for Unity's scene and prefab files, which are not in this repository: builds the same object trees in
// code, with the components, inspector values and blank placeholder sprites the scripts need.
using System;
using System.Collections.Generic;
using Torvotor.NorbeNix;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Scenes
{
    public class SceneBuilder
    {
        private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Makes the object at path (its parent made before) at a local position, with the given components.
        /// </summary>
        public GameObject Add(string path, float x, float y, float z, params Type[] components)
        {
            int slash = path.LastIndexOf('/');
            GameObject gameObject = new GameObject(path.Substring(slash + 1));
            if (slash >= 0)
            {
                gameObject.transform.SetParent(objects[path.Substring(0, slash)].transform, false);
            }
            gameObject.transform.localPosition = new Vector3(x, y, z);
            foreach (Type type in components)
            {
                gameObject.AddComponent(type);
            }
            objects[path] = gameObject;
            return gameObject;
        }

        public GameObject Add(string path, float x, float y, params Type[] components)
        {
            return Add(path, x, y, 0f, components);
        }

        public T Get<T>(string path) where T : Component
        {
            return objects[path].GetComponent<T>();
        }

        /// <summary>
        /// A touchable object: a blank sprite and a box collider of the given size, then the component T (a button
        /// shows that sprite in its normal state).
        /// </summary>
        public T Button<T>(string path, float x, float y, float width = 1.2f, float height = 1f) where T : Component
        {
            GameObject gameObject = Touchable(path, x, y, width, height);
            T component = gameObject.AddComponent<T>();
            UIBaseButton button = component as UIBaseButton;
            if (button != null)
            {
                button.defaultIcon = gameObject.GetComponent<SpriteRenderer>().sprite;
            }
            return component;
        }

        public GameObject Touchable(string path, float x, float y, float width = 1.2f, float height = 1f)
        {
            GameObject gameObject = Add(path, x, y, typeof(SpriteRenderer), typeof(BoxCollider2D));
            gameObject.GetComponent<SpriteRenderer>().sprite = Blank(path, width, height);
            gameObject.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            return gameObject;
        }

        /// <summary>
        /// A touchable object with a text child named Text.
        /// </summary>
        public T LabelledButton<T>(string path, float x, float y, string text, float width = 1.2f, float height = 1f) where T : Component
        {
            T button = Button<T>(path, x, y, width, height);
            Label(path + "/Text", 0, 0, text);
            return button;
        }

        public Text Label(string path, float x, float y, string text = "")
        {
            Text label = Add(path, x, y, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        public Slider Slider(string path, float x, float y, float min, float max, bool wholeNumbers)
        {
            Slider slider = Add(path, x, y, typeof(Slider)).GetComponent<Slider>();
            slider.size = new Vector2(3f, 0.5f);
            slider.minValue = min;
            slider.maxValue = max;
            slider.wholeNumbers = wholeNumbers;
            return slider;
        }

        /// <summary>
        /// An Animation with one clip, as the animated menus and messages carry.
        /// </summary>
        public static void Animate(GameObject gameObject, string clipName)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = clipName;
            gameObject.AddComponent<Animation>().clip = clip;
        }

        public static Sprite Blank(string name, float width = 1f, float height = 1f)
        {
            return new Sprite(name, new Vector2(width, height));
        }

        /// <summary>
        /// The orthographic main camera every scene has.
        /// </summary>
        public Camera MainCamera(float y, float orthographicSize, params Type[] components)
        {
            GameObject gameObject = Add("Main Camera", 0, y, -100f, components);
            gameObject.tag = "MainCamera";
            Camera camera = gameObject.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = orthographicSize;
            return camera;
        }

        /// <summary>
        /// A press and a release gesture calling the inspector-wired handlers.
        /// </summary>
        public static void Wire(GameObject gameObject, Action pressed, Action released)
        {
            gameObject.AddComponent<PressGesture>().Pressed += delegate { pressed(); };
            gameObject.AddComponent<ReleaseGesture>().Released += delegate { released(); };
        }
    }
}

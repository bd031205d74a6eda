using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// The game client: its first scene (ScriptsControl with ClientControl and User, the login panels that User's fields
    /// name, the tip line), the frame loop in real time, what changes on screen printed, and typed lines for a player's hands.
    /// </summary>
    public static class ClientStart
    {
        const string panels = "zhuce:zhucezhanghao,zhucemima,zhucemimachongfu denglu:dengluzhanghao,denglumima,saveUser zhaohui:zhaohuizhanghao,chaojimima,xinmima gonggao:ggTxt";

        public static void Run(string[] args)
        {
            ClientControl.serverIP = args.Length > 1 ? args[1] : "127.0.0.1";
            GameObject scripts = Build();
            new GameObject("Printer").AddComponent<Printer>().scripts = scripts;
            Console.WriteLine("type: set <field> <text> | toggle <field> | <Class>.<Method> (e.g. User.DengLu) | key <KeyCode> | quit (or end of input)");
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) { string l = line; EngineLoop.Post(() => Hand(scripts, l)); }
                EngineLoop.Post(Application.Quit);
            }) { IsBackground = true }.Start();
            EngineLoop.Run();
        }

        /// <summary>The first scene: the panels and their fields under Canvas (login shown, register and reset hidden), the tip line, and ScriptsControl (kept across scenes, with GameGift).</summary>
        public static GameObject Build()
        {
            var canvas = new GameObject("Canvas");
            var tip = new GameObject("TiShi");
            tip.transform.SetParent(canvas.transform);
            tip.AddComponent<Text>();
            tip.AddComponent<TiShi>();
            var scripts = new GameObject("ScriptsControl");
            scripts.SetActive(false);
            scripts.AddComponent<ClientControl>();
            scripts.AddComponent<GameGift>();
            User user = scripts.AddComponent<User>();
            foreach (string[] panel in panels.Split(' ').Select(p => p.Split(':')))
            {
                var p = new GameObject(panel[0]);
                p.transform.SetParent(canvas.transform);
                p.SetActive(panel[0] == "denglu" || panel[0] == "gonggao");
                typeof(User).GetField(panel[0]).SetValue(user, p);
                foreach (string name in panel[1].Split(','))
                {
                    var go = new GameObject(name);
                    go.transform.SetParent(p.transform);
                    typeof(User).GetField(name).SetValue(user, go.AddComponent(typeof(User).GetField(name).FieldType));
                }
            }
            scripts.SetActive(true);
            return scripts;
        }

        /// <summary>One typed line: fill a field, flip a toggle, press a button (its public method), press a key, or quit.</summary>
        static void Hand(GameObject scripts, string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 3);
            object field = w.Length > 1 ? typeof(User).GetField(w[1])?.GetValue(scripts.GetComponent<User>()) : null;
            if (w[0] == "quit") Application.Quit();
            else if (w[0] == "set" && field is InputField) ((InputField)field).text = w.Length > 2 ? w[2] : "";
            else if (w[0] == "toggle" && field is Toggle) Console.WriteLine(w[1] + ": " + (((Toggle)field).isOn = !((Toggle)field).isOn));
            else if (w[0] == "key" && w.Length > 1) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
            else if (w.Length == 1 && w[0].Contains('.'))
            {
                string[] m = w[0].Split('.');
                Component c = scripts.GetComponents<MonoBehaviour>().First(x => x.GetType().Name == m[0]);
                c.GetType().GetMethod(m[1], Type.EmptyTypes).Invoke(c, null);
            }
            else Console.WriteLine("? " + line);
        }

        /// <summary>Prints each Text and input field whose text changed, each panel shown or hidden, the tip line, and each scene loaded.</summary>
        class Printer : MonoBehaviour
        {
            public GameObject scripts;
            readonly Dictionary<Object, string> shown = new Dictionary<Object, string>();
            string tip = "";
            int scenes;

            void Awake() { DontDestroyOnLoad(gameObject); }

            void LateUpdate()
            {
                if (TiShi.msg != tip) Console.WriteLine("TiShi: " + (tip = TiShi.msg));
                User user = scripts.GetComponent<User>();
                foreach (Object o in typeof(User).GetFields().Select(f => f.GetValue(user)).OfType<Object>().Where(o => o != null))
                {
                    string text = o is Text ? ((Text)o).text : o is InputField ? ((InputField)o).text : o is GameObject ? (((GameObject)o).activeSelf ? "(shown)" : "(hidden)") : null, was;
                    if (text != null && (shown.TryGetValue(o, out was) ? was : "") != text) Console.WriteLine(o.name + ": " + (shown[o] = text));
                }
                for (; scenes < SceneManager.loaded.Count; scenes++) Console.WriteLine("[LoadScene] " + SceneManager.loaded[scenes]);
            }
        }
    }
}

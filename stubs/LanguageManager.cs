// Stand-in for the SmartLocalization plug-in's LanguageManager (an asset-store plug-in that no
// registry serves): only the members the game calls. Each language is one plain text file of
// KEY=value lines in Resources, Localization/Language.<code>.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

        public event ChangeLanguageEventHandler OnChangeLanguage;

        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private string languageCode;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en-US");
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        public void ChangeLanguage(string code)
        {
            if (Load(code))
            {
                if (OnChangeLanguage != null)
                {
                    OnChangeLanguage(this);
                }
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }

        public AudioClip GetAudioClip(string key)
        {
            return Resources.Load<AudioClip>("Localization/" + languageCode + "/" + key);
        }

        // A code with no file keeps the current language.
        private bool Load(string code)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/Language." + code);
            if (file == null)
            {
                return false;
            }
            texts.Clear();
            foreach (string line in file.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
                }
            }
            languageCode = code;
            return true;
        }
    }
}

/*
 * Loads key=value strings from i18.txt under the original config data path and serves them by key.
 * Instance finds or creates the component; I18Init creates the table and starts a coroutine that
 * fetches the file through WWW, parses it and tells UpdateManager the LOAD_I18N_CONFIG step is
 * done. Lookups before I18Init throw because the table is null, and before the fetch finishes they
 * miss, so DbDownLoad's constructor gets null if built earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace PackUpdater
{
    public class I18Updater:MonoBehaviour
    {
        private static I18Updater mInstance;

        public static I18Updater Instance
        {
            get
            {
                // A component already in the scene is reused before a new GameObject is made.
                if (null == mInstance)
                {
                    mInstance = FindObjectOfType(typeof(I18Updater)) as I18Updater;
                    if (null == mInstance)
                    {
                        GameObject go = new GameObject("I18Updater");
                        mInstance = go.AddComponent(typeof(I18Updater)) as I18Updater;
                    }
                }
                return mInstance;
            }

        }
        private Dictionary<string, string> props;

        public void I18Init()
        {
            props=new Dictionary<string, string>();
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            string path = UpdateUtil.Path2Url(UpdateUtil.OriginalConfigDataPath + "i18.txt");
            WWW www = new WWW(path);
            yield return www;

            // A failed fetch is only logged; parsing still runs and the step is still reported
            // complete.
            if (www.error != null)
            {
                Debug.Log("多语言加载失败");
            }

            ReadDictionary(www.text);
            UpdateManager.Instance.OnUpdateVersionStepCompleted(UpdateManager.UpdateStep.LOAD_I18N_CONFIG, null);
        }

        private void ReadDictionary(string text)
        {
            // Splitting on '\n' alone leaves '\r' from Windows line endings, but the Trim calls
            // below remove it.
            string[] lines = text.Split('\n');


            foreach (string line in lines)
            {

                //先检查分割符=
                int pos = line.IndexOf('=');
                // Lines without '=' are skipped and only the first '=' splits, e.g. "a = b=c"
                // gives key "a" and value "b=c".
                if (pos != -1)
                {
                    string key = line.Substring(0, pos);
                    string val = line.Substring(pos + 1);

                    // A duplicate key throws ArgumentException, which is swallowed, so the first
                    // occurrence wins.
                    try
                    {
                        //key值只有英文的，如果value中没有值
                        //那么value=
                        props.Add(key.Trim(), val.Trim());

                    }
                    catch (System.ArgumentException)
                    {


                    }
                }
            }
        }

        /// <summary>
        /// A missing key gives null; the overload below returns the caller's default instead.
        /// </summary>
        public string GetProp(string key)
        {
            if (props.ContainsKey(key))
            {
                return props[key];
            }
            return null;
        }

        public string GetProp(string key, string def)
        {
            if (props.ContainsKey(key))
            {
                return props[key];
            }
            return def;
        }

        public string GetPropIncludeNewline(string key)
        {
            string prop = GetProp(key);
            string result = "";
            // Splits on the two-character sequence backslash-n in the text; e.g. "a\nb" gives "a"
            // and "b", joined by a real newline. A missing key passes null and throws.
            foreach (string part in Regex.Split(prop, "\\\\n", RegexOptions.IgnoreCase))
            {
                result = result + part + "\n";
            }
            // Drops the newline added after the last part, so the result has no trailing newline.
            return result.Remove(result.Length - 1);
        }
    }
}

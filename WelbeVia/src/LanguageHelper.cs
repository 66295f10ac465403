/*
 * Switches the app's language in two separate ways that callers combine: InitLanguage sets the
 * calling thread's cultures, and LoadLanguageFile swaps the string dictionary kept at slot 2 of
 * the application's merged resources and records the choice in currLanguage. Other code reads its
 * text from that same slot 2, so the slot's position must stay fixed. SetLanguageInThread pins one
 * given thread to English culture whatever language is chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace WelbeVia
{
    class LanguageHelper
    {
        public enum LanguageType
        {
            en_US = 0,
            zh_CN,
            de,
            pl,
            es,
            it,
            zh_Hant

        }

        /// <summary>
        /// 初始化语言环境
        /// </summary>
        public static void InitLanguage(LanguageType language)
        {
            // Only the calling thread changes; other threads keep their cultures. A value outside
            // the enum matches no branch and leaves both cultures as they were. UI culture drives
            // resource lookup, and culture drives number and date formatting.
            if (language == LanguageType.zh_CN)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            }
            else if (language == LanguageType.en_US)
            {
                // en_US maps to the neutral "en" culture rather than "en-US".
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en");
            }
            else if (language == LanguageType.de)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de");
            }
            else if (language == LanguageType.pl)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pl");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pl");
            }
            else if (language == LanguageType.es)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("es");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es");
            }
            else if (language == LanguageType.it)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("it");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("it");
            }
            else if (language == LanguageType.zh_Hant)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-Hant");
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-Hant");
            }
        }



        /// <summary>
        /// 当前语言环境
        /// </summary>
        public static LanguageType currLanguage
        {
            get;
            private set;
        }
        public static void LoadLanguageFile(LanguageType language)
        {
            
            // Set before the branches run, so currLanguage changes even for a value that matches
            // no branch and loads no file.
            currLanguage = language;

            // Each branch replaces slot 2 rather than adding, so the previous language's strings
            // are dropped. MergedDictionaries must already hold at least three entries, or the
            // indexer throws.
            if (language == LanguageType.zh_CN)
            {
                ///加载中文语言文件
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/zh-CN.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (language == LanguageType.en_US)
            {
                ///加载英文语言文件
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/en-US.xaml", UriKind.RelativeOrAbsolute) };

            }
            else if (language == LanguageType.de)
            {
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/de.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (language == LanguageType.pl)
            {
                // File names do not follow the enum names (pl loads pl-PL.xaml). Keep each branch
                // in step with the files in the SolbeBex assembly.
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/pl-PL.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (language == LanguageType.es)
            {
                // The es and it branches also load files whose names differ from the enum names.
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/es-ES.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (language == LanguageType.it)
            {
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/it-US.xaml", UriKind.RelativeOrAbsolute) };
            }
            else if (language == LanguageType.zh_Hant)
            {
                Application.Current.Resources.MergedDictionaries[2] = new ResourceDictionary { Source = new Uri("/SolbeBex;component/Languages/zh-Hant.xaml", UriKind.RelativeOrAbsolute) };
            }
        }

        /// <summary>
        /// 设置解析线程的语言环境为英文
        /// </summary>
        public static void SetLanguageInThread(Thread thread)
        {
            // Ignores currLanguage, so formatting on this thread stays English: 1.5 prints as
            // "1.5" here even while the UI uses "de", where it would print "1,5".
            thread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            thread.CurrentCulture = new System.Globalization.CultureInfo("en");
        }
    }
}

using System;
using System.IO;
using System.Linq;
using BigOS.Example;
using BigOS.SaveSystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BigOS.Tests
{
    /// <summary>
    /// Each test plays the demo scene through typed commands, with saves and settings in its own temporary folder.
    /// </summary>
    public abstract class DemoTest : IDisposable
    {
        protected readonly string dataPath = Directory.CreateTempSubdirectory("bigos-test").FullName;

        protected DemoTest()
        {
            Launch();
        }

        /// <summary>
        /// Starts the program afresh: nothing of an earlier game in memory, settings read again from the folder.
        /// </summary>
        protected void Launch()
        {
            Application.persistentDataPath = dataPath;
            PersistenceManager.Load(Path.Combine(dataPath, "no such file"));
            DemoScene.Register();
            Host.Load(DemoScene.Name);
        }

        /// <summary>
        /// Starts the program as a player who chose a language in an earlier run.
        /// </summary>
        protected void LaunchWithLanguageChosen()
        {
            PlayerPrefs.SetInt(SaveSystemCore.LANGUAGE_KEY, 0);
            Launch();
        }

        /// <summary>
        /// Such a player starts a game in slot 1.
        /// </summary>
        protected void StartGame()
        {
            LaunchWithLanguageChosen();
            Type("wait 0.5", "click StartMenu/Start", "wait 1", "click SaveSlot_1", "wait 1");
        }

        protected static void Type(params string[] lines)
        {
            foreach (var line in lines)
            {
                Commands.Run(line);
            }
        }

        protected static BigOSMenusManager Menus => Object.FindObjectOfType<BigOSMenusManager>();

        protected static UIAnimator Animator(string name) =>
            Object.FindObjectsOfType<UIAnimator>(true).Single(animator => animator.gameObject.name == name);

        protected static bool Shown(string name) => Animator(name).active && Animator(name).gameObject.activeInHierarchy;

        protected static string TextOf(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        public void Dispose()
        {
            Directory.Delete(dataPath, true);
        }
    }
}

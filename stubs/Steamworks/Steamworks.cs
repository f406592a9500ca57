// Stand-in for Facepunch.Steamworks (the Steam client): a valid client whose licence check always
// refuses, cloud files kept in a folder under persistentDataPath, achievements recorded by id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Facepunch.Steamworks
{
    public static class Config
    {
        public static void ForUnity(string platform)
        {
        }
    }

    public class Client : IDisposable
    {
        internal static readonly List<string> unlocked = new List<string>();
        internal static bool cloudForAccount = true;
        internal static bool cloudForApp = true;

        /// <summary>
        /// IsValid is always true in this stub and cloud files go to a local folder; the real
        /// client is valid only after connecting to a running Steam client, and writes to Steam
        /// Cloud.
        /// </summary>
        public Client(uint appId)
        {
            IsValid = true;
            RemoteStorage = new RemoteStorage(Path.Combine(Application.persistentDataPath, "SteamCloud", appId.ToString()));
            Achievements = new Achievements();
        }

        static Client()
        {
            Host.Resetting += () =>
            {
                unlocked.Clear();
                cloudForAccount = cloudForApp = true;
                string cloud = Path.Combine(Application.persistentDataPath, "SteamCloud");
                if (Directory.Exists(cloud))
                {
                    Directory.Delete(cloud, true);
                }
            };
        }

        public bool IsValid { get; private set; }

        /// <summary>The licence: this stand-in never owns the game.</summary>
        public bool IsSubscribed => false;

        public RemoteStorage RemoteStorage { get; }
        public Achievements Achievements { get; }

        /// <summary>
        /// Always false in this stub; the real call returns true when the game must be relaunched
        /// through Steam.
        /// </summary>
        public static bool RestartIfNecessary(uint appid) => false;

        public void Dispose()
        {
            IsValid = false;
        }
    }

    public class RemoteStorage
    {
        private readonly string folder;

        internal RemoteStorage(string folder)
        {
            this.folder = folder;
        }

        public bool IsCloudEnabledForAccount => Client.cloudForAccount;
        public bool IsCloudEnabledForApp => Client.cloudForApp;

        public bool WriteString(string path, string text, Encoding encoding = null)
        {
            string file = Path.Combine(folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text, encoding ?? Encoding.UTF8);
            return File.Exists(file);
        }

        public string ReadString(string path, Encoding encoding = null)
        {
            string file = Path.Combine(folder, path);
            return File.Exists(file) ? File.ReadAllText(file, encoding ?? Encoding.UTF8) : null;
        }
    }

    public class Achievements
    {
        public bool Trigger(string identifier, bool apply = true)
        {
            Client.unlocked.Add(identifier);
            return true;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>The Steam account's and the app's cloud settings (both on after Reset).</summary>
        public static void SetSteamCloud(bool forAccount, bool forApp)
        {
            Facepunch.Steamworks.Client.cloudForAccount = forAccount;
            Facepunch.Steamworks.Client.cloudForApp = forApp;
        }

        /// <summary>Each Steam achievement trigger since Reset, in order.</summary>
        public static IReadOnlyList<string> SteamAchievements => Facepunch.Steamworks.Client.unlocked;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Essentials;

using Newtonsoft.Json;
using ZentaVia.Resources;

namespace ZentaVia
{
    /// <summary>
    /// The huts file path depends on loggedUser, so it must be set before any file method runs.
    /// </summary>
    class Utils
    {
        public class User
        {
            public string userCode { get; set; }
            public string password { get; set; }
            public string sessionKey { get; set; }
        }

        //Variable global that contand the current logged used
        public static User loggedUser;

        // The huts name with the logged username
        static string fileName => loggedUser.userCode + "LocalStoredHuts.json";

        // The documents path
        static string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // The full path with the filename
        static string path => Path.Combine(documentsPath, fileName);

        // Storage the user credentials to the device secure storage
        public static async Task<string> StorageUserAsync(User user)
        {
            // All three values are written before the null check, so stored values change even
            // when KO is returned. loggedUser is set only when all three are non-null.
            try
            {
                // Storage the variables foe each important user parameter
                await SecureStorage.SetAsync("usercode", user.userCode);
                await SecureStorage.SetAsync("hashedPassw", user.password);
                await SecureStorage.SetAsync("sessionKey", user.sessionKey);

                // If the user has been loggin
                if (user.userCode != null && user.password != null && user.sessionKey != null)
                {
                    // Remember the username 
                    loggedUser = user;

                    // Return OK
                    return "OK";
                }

                // Return KO
                return "KO";

            }
            catch (Exception)   
            {
                // Return KO with the excpetion
                return "KO";
            }
        }



        // Retrieve the use infromations from device secure storage
        public static async Task<User> RetrieveUserAsync()
        {
            // Returns null if any value is missing or storage throws. On success it also sets
            // loggedUser, which selects the huts file.
            try
            {
                // Get all user variables from the storage
                var user = new User
                {
                    userCode = await SecureStorage.GetAsync("usercode"),
                    password = await SecureStorage.GetAsync("hashedPassw"),
                    sessionKey = await SecureStorage.GetAsync("sessionKey")
                };

                // If the user has been loggin
                if (user.userCode != null && user.password != null && user.sessionKey != null)
                {
                    // Remember the username 
                    loggedUser = user;

                    // Return the user            
                    return user;
                }

                // Return null
                return null;
            }
            catch (Exception)
            {
                // Return null with the excpetion
                return null;
            }
        }

       // Logout user and delete all variables from device secury storage
        public static async Task<String> LogoutUserAsync()
        {
            // loggedUser is not cleared here, so the huts file path still points at the previous
            // user.
            try
            {
                // Remove all the variables
                SecureStorage.RemoveAll();

                // Return OK
                return "OK";

            }
            catch (Exception)
            {
                // Return KO with the excpetion
                return "KO";
            }
        }


        // Store the local huts to the file storatge (overwritting)
        public static async Task StorageListHutsAsync(List<HutStructure> storedHuts)
        {
            // Storage the list with each hut in json format as a string
            using (StreamWriter writer = File.CreateText(path))
            {
                // File.CreateText replaces any existing file; the whole list is written as one
                // JSON array line.
                await writer.WriteLineAsync(JsonConvert.SerializeObject(storedHuts));
            }

            // Print the final file for debug purpose
            Console.WriteLine("File: " + File.ReadAllText(path));
        }
        // Retrive all the stored huts in the file storage
        public static List<HutStructure>  RetriveStoredListHuts()
        {
            Console.WriteLine("File path: " + path);

            // If file doesn't exit return a new empty list 
            List<HutStructure> h;
            try
            {
                // A missing file, bad JSON, a null result or an unset loggedUser all end in the
                // catch and give an empty list. The sort compares b to a, so the newest date comes
                // first.
                h = JsonConvert.DeserializeObject<List<HutStructure>>(File.ReadAllText(path));

                // Sort using the dates at each hut
                h.Sort((a, b) => b.hut.date.CompareTo(a.hut.date));
            }
            catch
            {
                h = new List<HutStructure>();
            }
            return h;
        }
        // Open the share option to send to other device the storaged huts 
        public static async void ShareFile()
        {
            Console.WriteLine("File path: " + path);

            // Because path is already rooted, Path.Combine returns it unchanged, so the stored
            // huts file itself is shared. Every failure is swallowed, and as an async void method,
            // callers cannot await it or see errors.
            try
            {
                // Get the file to share
                var file = Path.Combine(FileSystem.CacheDirectory, path);

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "ZENBEREN.json",
                    File = new ShareFile(file)
                });
            }
            catch
            {
             // Nothing to do... 
            }
        }
    }
}

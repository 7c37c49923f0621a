using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ZentaVia.Resources;

namespace ZentaVia
{
    class RestService
    {
        //App calling the api POST without session using a default connection timeout
        public static async Task<string> CallApiPostAsync(string path, string postData)
        {
            // A timeout of 0 leaves the HttpClient default timeout in place.
            return await CallApiPostAsync(path, postData, false, 0);
        }

        //App calling the api POST with a session using a default connection timeout
        public static async Task<string> CallApiPostAsync(string path, string postData, bool useSession)
        {
            return await CallApiPostAsync(path, postData, useSession, 0);
        }

        // Base method to use to api POST with sesson and connection timeout
        public static async Task<string> CallApiPostAsync(string path, string postData, bool useSession, double timeout)
        {
            // The path is appended to the server string as is, so it must supply any separating
            // slash.
            string server = AppResources.Server;
            string URL = server + path;       //Rest url to call
            string contentType = "application/json"; //Send to the api post in json format
            string result = "";               // Rest return

            System.Console.WriteLine("Rest calling: " + URL + " #Rest json: " + postData);
            HttpClient client = new HttpClient();

            //Set the timeout to the passed value
            if(timeout >0)
            {
                // Timeout is in milliseconds, so 5000 gives five seconds; zero or negative values
                // keep the default.
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
            }

            //Set the body of the Post api as a string format
            StringContent content = new StringContent(postData, Encoding.UTF8, contentType);    

            //Add header if with session
            if (useSession)
            {
                var user = await Utils.RetrieveUserAsync();
                // RetrieveUserAsync returns null when any stored value is missing, and then this
                // line throws NullReferenceException.
                client.DefaultRequestHeaders.Add("Cookie", "userCode=" + user.userCode + "; sessionKey=" + user.sessionKey + ";");
            }

            // Call the api post
            var response = await client.PostAsync(URL, content);
            // The body is read before the status check so failed calls are logged too, but on
            // failure it is not returned.
            result = await response.Content.ReadAsStringAsync();

            System.Console.WriteLine($"Rest result: {result}");
            // Return the result
            if(response.IsSuccessStatusCode)
            {
                return result;
            }
            else
            {
                throw new HttpRequestException();
            }
        }
    }
}

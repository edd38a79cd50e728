/*
 * Fetches three questions for a phone number from a server and posts the answers back, both as GET
 * requests that carry every parameter in custom headers, with "Type" selecting the server
 * operation. GetThreeRandomQuestions turns the JSON body into a list of questions.
 * SendQuestionResults reduces the server's reply to a "status~message" string, which callers split
 * on '~'.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxteNex.Classes
{
    public partial class RegQuestionClass
    {
        /// <summary>
        /// Gives null instead of throwing on a non-success status, on a body of exactly "error", or
        /// on any exception. A null result therefore means no questions were obtained.
        /// </summary>
        public static async Task<List<RegQuestionClass>> GetThreeRandomQuestions(string phoneNumber)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage();
                req.RequestUri = new Uri(Functions.URL);
                req.Method = HttpMethod.Get;

                req.Headers.Add("Type", "GetQuestions");
                req.Headers.Add("Key", Functions.Key);
                req.Headers.Add("Phone", phoneNumber);

                var client = new HttpClient();
                HttpResponseMessage response = await client.SendAsync(req);
                HttpContent responseContent = response.Content;
                string jsonContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    // The server can answer with the literal body "error" under a success status,
                    // so that body is rejected before deserializing.
                    if (jsonContent != "error")
                    {
                        List<RegQuestionClass> questionList = JsonConvert.DeserializeObject<List<RegQuestionClass>>(jsonContent);
                        return questionList;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Each answer string goes in its own header. The result is always "status~message":
        /// "failed~&lt;server reason&gt;", "pass~success", or a fixed failure text, so index 1
        /// after splitting on '~' is always text to show.
        /// </summary>
        public static async Task<string> SendQuestionResults(string phoneNumber, string q1Res, string q2Res, string q3Res)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage();
                req.RequestUri = new Uri(Functions.URL);
                req.Method = HttpMethod.Get;

                req.Headers.Add("Type", "SendQuestionResults");
                req.Headers.Add("Key", Functions.Key);
                req.Headers.Add("Phone", phoneNumber);
                req.Headers.Add("res1", q1Res);
                req.Headers.Add("res2", q2Res);
                req.Headers.Add("res3", q3Res);

                var client = new HttpClient();
                HttpResponseMessage response = await client.SendAsync(req);
                HttpContent responseContent = response.Content;
                string jsonContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    //Failed or not give a reason
                    if(jsonContent.Split('~')[0] == "failed")
                    {
                        // A body of "failed~Too slow" returns "failed~Too slow", and any further
                        // '~' fields are dropped. A bare "failed" body with no '~' throws on index
                        // 1, and the catch turns that into the fixed failure text.
                        return "failed~" + jsonContent.Split('~')[1];
                    }
                    else if (jsonContent.Split('~')[0] == "pass")
                    {
                        return "pass~success";
                    }
                    else
                    {
                        // A first field other than "failed" or "pass" counts as a failure.
                        return "failed~Testing Failed.";
                    }
                }
                else
                {
                    return "failed~Testing Failed";
                }
            }
            catch (Exception ex)
            {
                return "failed~Testing Failed";
            }
        }
    }
}

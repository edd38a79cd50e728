/*
 * Loads a list of time buckets from a server, adds each bucket's count of open spots, and binds
 * the list to the page; tapping a bucket checks it and asks the server to assign the operator to
 * it. Every request goes to Functions.URL, with a "Type" header that picks the action and a "Key"
 * header that carries Functions.Key. The constructor starts GetBuckets without awaiting it, and
 * InitializeComponent runs only inside GetBuckets once loading ends, so the page's controls exist
 * only after the first fetch finishes or fails. A tap runs the count, capacity and start-time
 * checks before AssignBucket posts the assignment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Net.Http;
using Microsoft.Maui;
using System.Text.Json;
using Newtonsoft.Json;
using IxteNex.Classes;
using System;
using System.Net.Http.Headers;

namespace IxteNex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TimeBucketsPage : ContentPage
{
	public TimeBucketsPage()
	{

		// The returned task is discarded, so the constructor returns at the first await inside
		// GetBuckets and the components are built later.
		GetBuckets();
	}

    /// <summary>
    /// Binds three local buckets that have only PK set, with no server call and without calling
    /// InitializeComponent.
    /// </summary>
    private void AssignTestData()
    {
        TimeBucketsClass bucket1 = new TimeBucketsClass();
        bucket1.PK = "1";

        TimeBucketsClass bucket2 = new TimeBucketsClass();
        bucket2.PK = "2";

        TimeBucketsClass bucket3 = new TimeBucketsClass();
        bucket3.PK = "3";

        List<TimeBucketsClass> buckets = new List<TimeBucketsClass>();


        buckets.Add(bucket1);
        buckets.Add(bucket2);
        buckets.Add(bucket3);
        // Assigning ListView its itemssource.
        BindingContext = buckets;

    }

    /// <summary>
    /// Returns the same list it binds, so the Open values the caller sees are the ones shown on the
    /// page.
    /// </summary>
    private async Task<List<TimeBucketsClass>> GetBuckets()
    {
        var request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetBuckets");
        request.Headers.Add("Key", Functions.Key);
        HttpClient httpClient = new HttpClient();

        List<TimeBucketsClass> buckets = new List<TimeBucketsClass>();
        try
        {
            var response = await httpClient.SendAsync(request);
            var json = await response.Content.ReadAsStringAsync();
            // A reply that is not valid JSON throws into the catch below, leaving the list empty.
            buckets = JsonConvert.DeserializeObject<List<TimeBucketsClass>>(json);
            foreach (var bucket in buckets)
            {
               // A Max value that is not numeric throws here, so buckets after this one keep no
               // Open value.
               int max = Convert.ToInt32(bucket.Max);
                int open;
                // If the count request fails, the reply is "?", and the open spots show "?" too.
                var usedSpots = await GetBucketCount(bucket.PK);
                if (int.TryParse(usedSpots, out int used))
                {
                    // For Max "10" and a reply of "7", Open becomes "3"; a reply above Max gives a
                    // negative number.
                    open = max - used;
                    bucket.Open = open.ToString();
                }
                else
                {
                    bucket.Open = "?";
                }
            }
        }
        catch (Exception)
        {
            // The page is still built, with the buckets read so far.
            await DisplayAlert("Error", "Server Error. Time buckets not loaded, please check connection and try again", "OK");
        }

        // Both the success and the failure path reach this point, so the page binds whatever list
        // exists, possibly an empty one.
        BindingContext = buckets;
        // The XAML controls, BucketsListView included, are created here rather than in the
        // constructor.
        InitializeComponent();

        return buckets;

    }

    /// <summary>
    /// Returns the raw response body on success and "?" on any non-success status or failed send.
    /// </summary>
    private async Task<string> GetBucketCount(string BucketPK)
    {
        var request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Get;
        request.Headers.Add("Type", "GetBucketOpenSpots");
        request.Headers.Add("Key", Functions.Key);
        request.Headers.Add("BucketPK", BucketPK);
        HttpClient httpClient = new HttpClient();

        var response = await Functions.Send(httpClient, request);
        var answer = await response.Content.ReadAsStringAsync();

        // The body is read before the status check, so an error reply's body is dropped in favour
        // of "?".
        if (response.IsSuccessStatusCode)
        {
            return answer;
        }
            else
        {
            return "?";
        }

    }

    /// <summary>
    /// Sends the operator's ID from App.OperatorUnique with the bucket key; on success it alerts
    /// and pops back to the navigation root, otherwise it alerts and stays on this page.
    /// </summary>
    private async void AssignBucket(string BucketPk )
    {
        var request = new HttpRequestMessage();
        request.RequestUri = new Uri(Functions.URL);
        request.Method = HttpMethod.Post;
        request.Headers.Add("Type", "AssignToBucket");
        request.Headers.Add("Key", Functions.Key);
        request.Headers.Add("ID", App.OperatorUnique);
        request.Headers.Add("BucketPK", BucketPk);
        HttpClient httpClient = new HttpClient();

        var response = await httpClient.SendAsync(request);

        if (response.IsSuccessStatusCode)
        {

          await DisplayAlert("Bucket Assigned!", "You have been assigned to this bucket", "Ok");
            await this.Navigation.PopToRootAsync();

        } else
        {

           await DisplayAlert("Error", "You have not been assigned to a bucket. Please try again.", "OK");

        }
    }

    void MyTimeBucketsButtonClicked(System.Object sender, System.EventArgs e)
    {
        string Title = "My Time Buckets";
        var nextPage = new MyTimeBucketsPage() { Title = Title };
        // PushAsync is not awaited, so the handler returns before navigation completes.
        this.Navigation.PushAsync(nextPage);
 
    }


    private async void BucketListView_ItemTapped(object sender, EventArgs e)
    {
        // The tapped bucket is read from the list's SelectedItem, not from the event arguments.
        TimeBucketsClass BucketSelected = (TimeBucketsClass)BucketsListView.SelectedItem;
        if (await DisplayAlert("Bucket Selected", "Start Time: " + BucketSelected.Starttime + " ...... Are you sure you want to be assigned this time bucket?", "Yes", "No"))
        {
            // The count is fetched again at tap time, so the check uses current server numbers
            // rather than the Open value loaded earlier.
            var usedSpots = await GetBucketCount(BucketSelected.PK);
           
            // The reply is the number of spots in use; the bucket is full once that reaches Max.
            if (!int.TryParse(usedSpots, out int used))
            {
                await DisplayAlert("Error", "You have not been assigned to a bucket. Please try again.", "OK");
            }
            else if (used >= Convert.ToInt32(BucketSelected.Max))
            {
                // With Max "5", a used count of "5" lands here, while "4" goes on to the
                // start-time check.
                await DisplayAlert("Bucket Full", "The bucket you have selected is full. You have not been added to it. Please check back to see if spaces free up.", "Ok");
            }
            else if (DateTime.Now >= Convert.ToDateTime(BucketSelected.Starttime))
            {
                // A start time equal to the current local time counts as expired.
                await DisplayAlert("Bucket Expired", "The bucket you have selected has expired. You cannot be added to a bucket later than the start time. You have NOT been added to the bucket.", "Ok");
            }
            else
            {
                // AssignBucket is not awaited, so this handler returns before the assignment's
                // alerts appear.
                AssignBucket(BucketSelected.PK);
            }
        }

    }
    }

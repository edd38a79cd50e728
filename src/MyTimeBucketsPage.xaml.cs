/*
 * Fetches the operator's assigned time buckets from the server and binds them to the page; tapping
 * a bucket asks for confirmation, sends a delete request for it, then returns to the root page.
 * The constructor starts the fetch without awaiting it, and the fetch sets the binding context and
 * only then calls InitializeComponent, so the controls exist once the request finishes or fails.
 * Both requests are GETs to the same URL: a "Type" header picks the operation, and the key and
 * operator ID go in headers.
 */
using IxteNex.Classes;
using Newtonsoft.Json;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
namespace IxteNex;

public partial class MyTimeBucketsPage : ContentPage
{
   
	public MyTimeBucketsPage()
	{
		// Not awaited, so the constructor returns before InitializeComponent has run.
		GetAssignedBuckets();	
	}

	private void AssignTestData()
	{
        TimeBucketsClass bucket1 = new TimeBucketsClass();
        TimeBucketsClass bucket2 = new TimeBucketsClass();
        TimeBucketsClass bucket3 = new TimeBucketsClass();

        List<TimeBucketsClass> buckets = new List<TimeBucketsClass>();
        bucket1.PK = "1";

        buckets.Add(bucket1);
        buckets.Add(bucket2);
        buckets.Add(bucket3);

        BindingContext = buckets;

    }

    private async Task<List<TimeBucketsClass>> GetAssignedBuckets()
    {
        HttpRequestMessage sendRequest = new HttpRequestMessage();
        sendRequest.RequestUri = new Uri(Functions.URL); // Url including which page
        sendRequest.Method = HttpMethod.Get;
        sendRequest.Headers.Add("Type", "GetAssignedBuckets");
        sendRequest.Headers.Add("Key", Functions.Key);
        sendRequest.Headers.Add("ID", App.OperatorUnique);
        HttpClient httpClient = new();
        List<TimeBucketsClass> AssignedBuckets;
        try
        {
            var response = await httpClient.SendAsync(sendRequest);
            var content = await response.Content.ReadAsStringAsync();
            // The status code is not checked, so any body that parses as JSON is bound, even from
            // a failed response.
            AssignedBuckets = JsonConvert.DeserializeObject<List<TimeBucketsClass>>(content);
        }
        catch (Exception)
        {
            // The page is still built, with no buckets.
            AssignedBuckets = new List<TimeBucketsClass>();
            await DisplayAlert("Error", "Server Error. Time buckets not loaded, please check connection and try again", "OK");
        }
        // The list is set before InitializeComponent, so the XAML bindings see it when they are
        // created.
        BindingContext = AssignedBuckets;
        InitializeComponent();
        return AssignedBuckets;
    }

    private async Task<int> DeleteAssignedBucket(string BucketPK)
    {
        try
        {
            HttpRequestMessage sendRequest = new HttpRequestMessage();
            sendRequest.RequestUri = new Uri(Functions.URL); // Url including which page
            sendRequest.Method = HttpMethod.Get;
            sendRequest.Headers.Add("Type", "DeleteAssignedBucket");
            sendRequest.Headers.Add("Key", Functions.Key);
            sendRequest.Headers.Add("ID", App.OperatorUnique);
            sendRequest.Headers.Add("BucketPK", BucketPK);

            HttpClient httpClient = new();
            var response = await httpClient.SendAsync(sendRequest);
            var content = response.Content;
            var rawResult = await content.ReadAsStringAsync();
            // The body is read but not used; only the status code chooses which alert is shown.
            if (response.IsSuccessStatusCode)
            {
                await DisplayAlert("Bucket Deleted!", "You have been unassigned from this bucket", "Ok");
            }
            else
            {
                await DisplayAlert("Error!", "Server could not delete bucket.", "Ok");
            }
        }
        catch (Exception f) { await DisplayAlert("Error!", "Error deleting bucket check connection.", "Ok"); }

        // Returns 0 on success and on failure alike, so callers cannot tell the outcomes apart.
        return 0;
    }

    private async void MyBucketListView_ItemTapped(object sender, EventArgs e)
    {
        TimeBucketsClass BucketSelected = (TimeBucketsClass)MyBucketsListView.SelectedItem;
        // The tapped bucket is taken from SelectedItem rather than from the event arguments.
        if (await DisplayAlert("Remove Bucket", "Start Time: " + BucketSelected.Starttime + " ...... Are you sure you want to be removed from this time bucket.", "Delete", "No") == true)
        {
            await DeleteAssignedBucket(BucketSelected.PK);
            // Runs whether or not the delete succeeded, because DeleteAssignedBucket reports
            // errors with its own alerts.
            await Navigation.PopToRootAsync(); // Should refresh as go back to first page to refresh
        }
    }
}

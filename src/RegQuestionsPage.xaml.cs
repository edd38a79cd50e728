/*
 * Runs a timed three-question quiz for one phone number. Start loads the questions and shows the
 * first one, and each radio group's checked handler records its answer and elapsed seconds, then
 * shows the next question. The third handler sends all three results and shows the server's
 * message. A System.Timers.Timer raises a tick every second on a background thread, adding to the
 * shared seconds counter that the handlers read and reset between questions. Back navigation is
 * blocked so the quiz only moves forward.
 */
using IxteNex.Classes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace IxteNex;

public partial class RegQuestionsPage : ContentPage
{
    /// <summary>
    /// Phone number sent with both the question request and the results request.
    /// </summary>
    private string phoneNumberCopy = "";
    /// <summary>
    /// Each result has the form "seconds~QuestionPK~chosen answer~true|false". The matching checked
    /// handler fills it in before the results are sent.
    /// </summary>
    private string q1Res = "";
    private string q2Res = "";
    private string q3Res = "";
    List<RegQuestionClass> questionList = new List<RegQuestionClass>();
    /// <summary>
    /// Created in StartButton_Clicked; the checked handlers stop and restart it around each answer.
    /// </summary>
    private System.Timers.Timer timer;
    /// <summary>
    /// Incremented on the timer thread and read and reset to 0 by the handlers. It starts at 0 for
    /// the first question because the field starts at 0.
    /// </summary>
    private int seconds;

    public RegQuestionsPage(string phoneNumber)
    {
        InitializeComponent();

        phoneNumberCopy = phoneNumber;

        // Together with OnBackButtonPressed this keeps the user on the page until the quiz ends.
        NavigationPage.SetHasBackButton(this, false);
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back press.
        return true;
    }

    private async void StartButton_Clicked(object sender, EventArgs e)
    {
        TimerLabel.IsVisible = true;
        StartStackLayout.IsVisible= false;

        // The handlers below index questionList 0, 1 and 2, so they rely on this call returning
        // three questions in order.
        questionList = await RegQuestionClass.GetThreeRandomQuestions(phoneNumberCopy);

        //First Question
        Question1StackLayout.IsVisible = true;
        Question1Label.Text = questionList[0].Question;

        List<RadioButton> radioButtonList = new List<RadioButton>();
        radioButtonList.Add(Answer1RadioButton1);
        radioButtonList.Add(Answer1RadioButton2);
        radioButtonList.Add(Answer1RadioButton3);
        radioButtonList.Add(Answer1RadioButton4);

        // Fisher–Yates shuffle of the four buttons. With n=4, a k from 0–3 swaps into slot 3, then
        // 0–2 into slot 2, then 0–1 into slot 1.
        var rand = new Random();
        int n = radioButtonList.Count;
        while (n > 1)
        {
            n--;
            int k = rand.Next(n + 1);
            RadioButton value = radioButtonList[k];
            radioButtonList[k] = radioButtonList[n];
            radioButtonList[n] = value;
        }

        // Slot 0 always receives the correct answer, but after the shuffle slot 0 can be any
        // on-screen button.
        radioButtonList[0].Content = questionList[0].CorrectAnswer;
        radioButtonList[1].Content = questionList[0].WrongAnswer1;
        radioButtonList[2].Content = questionList[0].WrongAnswer2;
        radioButtonList[3].Content = questionList[0].WrongAnswer3;

        //Start timmer
        timer = new System.Timers.Timer();
        timer.Interval = 1000; // 1000 milliseconds = 1 second
        // Elapsed runs on a thread-pool thread, which is why Timer_Elapsed dispatches its label
        // update.
        timer.Elapsed += Timer_Elapsed;
        timer.Start();
    }

    private async void EndButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new RegProcessPage());
    }

    private async void Answer1GroupRadio_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        RadioButton currentRadio = (RadioButton)sender;
        // CheckedChanged also fires when a button is unchecked, so only the newly checked button
        // moves the quiz on.
        if (currentRadio.IsChecked)
        {
            // Stopping here freezes seconds at the time spent on this question.
            timer.Stop();
            //Record time and results
            if (currentRadio.ContentAsString() == questionList[0].CorrectAnswer)
            {
                // Correctness compares the displayed text with CorrectAnswer. For example, 7
                // seconds on question 12 with a correct pick of "Paris" gives "7~12~Paris~true".
                q1Res = seconds + "~" + questionList[0].QuestionPK+"~"+currentRadio.ContentAsString() + "~" + "true";
            }
            else
            {
                q1Res = seconds + "~" + questionList[0].QuestionPK+ "~" + currentRadio.ContentAsString() + "~" + "false";
            }

            //next question
            Question1StackLayout.IsVisible = false;
            Question2StackLayout.IsVisible= true;
            // Resetting before the timer restarts makes question 2 count from 0.
            seconds = 0;

            Question2Label.Text = questionList[1].Question;

            List<RadioButton> radioButtonList = new List<RadioButton>();
            radioButtonList.Add(Answer2RadioButton1);
            radioButtonList.Add(Answer2RadioButton2);
            radioButtonList.Add(Answer2RadioButton3);
            radioButtonList.Add(Answer2RadioButton4);

            var rand = new Random();
            int n = radioButtonList.Count;
            while (n > 1)
            {
                n--;
                int k = rand.Next(n + 1);
                RadioButton value = radioButtonList[k];
                radioButtonList[k] = radioButtonList[n];
                radioButtonList[n] = value;
            }

            radioButtonList[0].Content = questionList[1].CorrectAnswer;
            radioButtonList[1].Content = questionList[1].WrongAnswer1;
            radioButtonList[2].Content = questionList[1].WrongAnswer2;
            radioButtonList[3].Content = questionList[1].WrongAnswer3;

            // Restarted only after the next question is shown.
            timer.Start();
        }
    }

    private async void Answer2GroupRadio_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        RadioButton currentRadio = (RadioButton)sender;
        if (currentRadio.IsChecked)
        {
            timer.Stop();
            //Record time and results
            if (currentRadio.ContentAsString() == questionList[1].CorrectAnswer)
            {
                q2Res = seconds + "~" + questionList[1].QuestionPK + "~" + currentRadio.ContentAsString() + "~" + "true";
            }
            else
            {
                q2Res = seconds + "~" + questionList[1].QuestionPK + "~" + currentRadio.ContentAsString() + "~" + "false";
            }

            //next question
            Question2StackLayout.IsVisible = false;
            Question3StackLayout.IsVisible = true;
            // Question 3's time also counts from 0.
            seconds = 0;

            Question3Label.Text = questionList[2].Question;

            List<RadioButton> radioButtonList = new List<RadioButton>();
            radioButtonList.Add(Answer3RadioButton1);
            radioButtonList.Add(Answer3RadioButton2);
            radioButtonList.Add(Answer3RadioButton3);
            radioButtonList.Add(Answer3RadioButton4);

            var rand = new Random();
            int n = radioButtonList.Count;
            while (n > 1)
            {
                n--;
                int k = rand.Next(n + 1);
                RadioButton value = radioButtonList[k];
                radioButtonList[k] = radioButtonList[n];
                radioButtonList[n] = value;
            }

            radioButtonList[0].Content = questionList[2].CorrectAnswer;
            radioButtonList[1].Content = questionList[2].WrongAnswer1;
            radioButtonList[2].Content = questionList[2].WrongAnswer2;
            radioButtonList[3].Content = questionList[2].WrongAnswer3;

            timer.Start();
        }
    }

    private async void Answer3GroupRadio_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        RadioButton currentRadio = (RadioButton)sender;
        if (currentRadio.IsChecked)
        {
            // The timer is not restarted after the last answer.
            timer.Stop();
            //Record time and results
            if (currentRadio.ContentAsString() == questionList[2].CorrectAnswer)
            {
                q3Res = seconds + "~" + questionList[2].QuestionPK + "~" + currentRadio.ContentAsString() + "~" + "true";
            }
            else
            {
                q3Res = seconds + "~" + questionList[2].QuestionPK + "~" + currentRadio.ContentAsString() + "~" + "false";
            }

            //next question
            Question3StackLayout.IsVisible = false;
            TimerLabel.IsVisible= false;

            //Send all the data to the server and get results
            string res = await RegQuestionClass.SendQuestionResults(phoneNumberCopy, q1Res, q2Res, q3Res);

            ResultsStackLayout.IsVisible= true;
            // SendQuestionResults always returns a string containing '~', so index 1 is the
            // message to show.
            ResultsLabel.Text = res.Split('~')[1];
        }
    }

    private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Counts whole seconds since the last reset or start.
        seconds++;

        Dispatcher.Dispatch(() =>
        {
            TimerLabel.Text = "Timer: " + seconds;
        });
    }

    /// <summary>
    /// Returns the response body on success. On a non-success status or an exception it shows an
    /// alert and then falls through to return "IDNotFound".
    /// </summary>
    public async Task<string> GetOperatorsID(string phone)
    {
        try
        {
            HttpRequestMessage req = new HttpRequestMessage();
            req.RequestUri = new Uri(Functions.URL);
            req.Method = HttpMethod.Get;

            req.Headers.Add("Type", "GetOperatorID");
            req.Headers.Add("Key", Functions.Key);
            req.Headers.Add("Phone", phone);

            var client = new HttpClient();
            HttpResponseMessage response = await client.SendAsync(req);
            HttpContent responseContent = response.Content;
            string jsonContent = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                return jsonContent;
            }
            else
            {
                await DisplayAlert("Error!", "Server could not get OperatorID.", "Ok");
            }

        }
        catch (Exception ex)
        {
            await DisplayAlert("Error!", "Error getting OperatorID check connection.", "Ok");
        }

        return "IDNotFound";
    }
}

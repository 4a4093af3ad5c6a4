/*
 * Keeps a clock based on a time fetched over HTTP. StartGetDateTime runs a coroutine that
 * downloads a time string, parses it and records it together with Time.time; Update then derives
 * the current time by adding the elapsed game time. Until a fetch succeeds, and after each resume
 * until the refetch finishes, nowDateTime is the device's DateTime.Now. The shared Result reports
 * completion and any error to the optional callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TimeManager : MonoBehaviour
{
    public delegate void TimeManagerDelegate(Result result);
    private TimeManagerDelegate mCallback;

    private DateTime mNowDateTime;
    private DateTime mStartDateTime;
    private float mStartTime;
    private bool mIsGetDateTime;

    private string mUrl = "http://ntp-b1.nict.go.jp/cgi-bin/time";

    public class Result
    {
        public string error;
        public bool isDone;
    }
    private Result mResult = new Result();

    public void StartGetDateTime(TimeManagerDelegate callback = null)
    {
        Debug.Log("StartGetDateTime()");

        this.mCallback = callback;

        this.mResult.error = null;
        this.mResult.isDone = false;

        StartCoroutine("ReceiveDateTime");
    }

    IEnumerator ReceiveDateTime()
    {
        WWW www = new WWW(mUrl);
        yield return www;

        if (www.error == null)
        {
            // The response must be weekday, month abbreviation, unpadded day, HH:mm:ss and a
            // four-digit year once the zone suffix is removed; names are parsed as en-US. On
            // failure the device clock stays in use and error holds the exception text.
            string timeText = www.text.Replace("JST", string.Empty);
            timeText = timeText.Trim();

            try
            {
                this.mStartDateTime = DateTime.ParseExact(timeText, "ddd MMM d HH':'mm':'ss yyyy", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                this.mNowDateTime = this.mStartDateTime;
                this.mIsGetDateTime = true;
                this.mStartTime = Time.time;
            }
            catch (Exception e)
            {
                mResult.error = e.ToString();
            }
        }
        else
        {
            mResult.error = www.error;
        }

        mResult.isDone = true;

        Debug.Log("ReceiveDateTime ()");

        if (mCallback != null)
        {
            mCallback(mResult);
        }
    }

    //プロパティ
    public string url
    {
        get { return this.mUrl; }
        set { this.mUrl = value; }
    }

    //プロパティ
    public DateTime nowDateTime
    {
        get { return this.mNowDateTime; }
    }

    //プロパティ
    public bool isGetDateTime
    {
        get { return this.mIsGetDateTime; }
    }

    //プロパティ
    public Result result
    {
        get { return this.mResult; }
    }

    private void Update()
    {
        if (this.mIsGetDateTime == true)
        {
            float now = Time.time;
            float span = now - this.mStartTime;
            // For example, if the fetch finished at Time.time 12.0 and it is now 42.5, nowDateTime
            // is the fetched time plus 30.5 seconds.
            this.mNowDateTime = this.mStartDateTime.AddSeconds(span);
        }
        else
        {
            this.mNowDateTime = DateTime.Now;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            this.mIsGetDateTime = false;
            // The refetch passes no callback, which replaces any earlier one.
            this.StartGetDateTime();
        }
    }
}

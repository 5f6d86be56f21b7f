/*
 * Fills one wheel-picker cell for a birthday year, month or day, as selected by _itemtype, and
 * copies its text to a shared label when pressed. Awake finds the matching label by a fixed
 * GameObject name. ScrollCellIndex routes a cell index to the formatter for that type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Timerloop: MonoBehaviour {

    [SerializeField]
    private Text text;
    private Text showtext;
    private int temptime;
    private string nowtime;

    public enum ItemType
    {
        _year,
        _month,
        _day
    }

    public ItemType _itemtype;

    private void Awake()
    {
        // Only the current year is kept, as a four-digit string that is parsed again for every
        // year cell.
        nowtime = System.DateTime.Now.ToString("yyyy");

        switch (_itemtype)
        {
            case ItemType._year:
                showtext = GameObject.Find("birthdayTextyear").GetComponent<Text>();
                break;
            case ItemType._month:
                showtext = GameObject.Find("birthdayTextmonth").GetComponent<Text>();
                break;
            case ItemType._day:
                showtext = GameObject.Find("birthdayTextday").GetComponent<Text>();
                break;
        }
    }

    private void ScrollCellIndex(int idx)
    {

        switch (_itemtype)
        {
            case ItemType._year:
                timeyear(idx);
                break;
            case ItemType._month:
                timemoth(idx);
                break;
            case ItemType._day:
                timeday(idx);
                break;
        }
    }

    private void timeyear(int t)
    {
        // Index 0 shows the current year and each higher index one year earlier, so index 5 shows
        // five years before now.
        text.text = (int.Parse(nowtime) - t).ToString()+"年";
       
    }

    private void timemoth(int t)
    {
        
        // Indexes are zero-based, so index 0 shows 01月 and index 11 shows 12月; single digits get a
        // leading zero.
        if ((t + 1) < 10)
        {
            text.text = "0" + (t + 1).ToString() + "月";
        }
        else
        {
            text.text = (t + 1).ToString() + "月";
        }
    }

    private void timeday(int t)
    {
        // Same padding as months: index 8 shows 09日 and index 9 shows 10日.
        if ((t + 1) < 10)
        {
            text.text = "0" + (t + 1).ToString() + "日";
        }
        else
        {
            text.text = (t + 1).ToString() + "日";
        }
    }


    public void btndown()
    {
        // Copies whatever this cell last displayed into the label found in Awake.
        showtext.text = text.text;
    }
}

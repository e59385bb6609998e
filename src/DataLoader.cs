/*
 * Splits the text of a TextAsset on '\n' and keeps two views of the lines: each line split on
 * commas (GetDataList) and each line as a whole string (GetSingleDataList). FindIndexCount filters
 * a list of split rows by their first cell. Its matches go into one shared list, exposed by
 * GetFilterDatalist, which every call clears and refills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataLoader
{
    //-----------------------------
    private List<string[]> datalist;
    private List<string> singleDatalist;
    private string textDataString;
    private string[] rows;
    //-----------------------------

    private List<string[]> filterDataList;

    //------------------------
    public DataLoader(TextAsset textAsset)
    {
        datalist = new List<string[]>();
        singleDatalist = new List<string>();
        filterDataList = new List<string[]>();

        //Load The Data
        LoadTextData(textAsset);
        LoadSingleTextData(textAsset);
    }

    //------------------------
    private void LoadTextData(TextAsset text)
    {
        //Load Data From Text File
        rows = text.text.Split(new char[] { '\n' });
        for (int i = 0; i < rows.Length; i++)
        {
            // String.Split on commas does not handle quoting and keeps empty cells. Even an empty
            // line yields a one-element array, so cell 0 exists for every row built here.
            string[] rowData = rows[i].Split(new char[] { ',' });
            datalist.Add(rowData);
        }
    }

    //------------------------
    private void LoadTextDataString(TextAsset text)
    {
        textDataString = text.text;
    }

    //------------------------
    private void LoadSingleTextData(TextAsset text)
    {
        //Load Data From Text File
        rows = text.text.Split(new char[] { '\n' });
        for (int i = 0; i < rows.Length; i++)
        {
            string value = rows[i];
            singleDatalist.Add(value);
        }
    }

    // Getters And Setters ----------------
    public List<string> GetSingleDataList
    {
        get { return singleDatalist; }
    }

    public List<string[]> GetDataList
    {
        get { return datalist; }
    }

    public string GetTextDataString
    {
        get { return textDataString; }
    }

    public List<string[]> GetFilterDatalist
    {
        get { return filterDataList; }
    }

    /// <summary>
    /// Counts and collects the rows whose first cell matches val once that cell's last character is
    /// removed. For example, with val 7, the cell "7x" matches, "7" becomes "" and does not, and
    /// "77" becomes "7" and matches. Empty first cells are skipped by the length check, since
    /// Remove(-1) would throw. The returned count always equals the number of rows now in
    /// GetFilterDatalist, so a caller holding that list sees it change on the next call.
    /// </summary>
    public int FindIndexCount(int val, List<string[]> list)
    {
        int count = 0;

        //Clear the existing filtered list
        filterDataList.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            // Add matching rows to the list
            if (list[i][0].Length > 0 && list[i][0].Remove(list[i][0].Length - 1) == val.ToString())
            {
                filterDataList.Add(list[i]);
                count++;
            }
        }
        return count;
    }
}

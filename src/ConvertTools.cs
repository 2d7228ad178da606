/*
 * Joins each element's ToString text with commas inside square brackets: a list of 1 and 2 gives
 * "[1,2]" and an empty list gives "[]"; the result is valid JSON only when every element's text
 * is.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 转换工具
/// </summary>
public static class ConvertTools
{
    public static string ListToJson<T>(List<T> ls) where T : new()
    {
        string str = "";
        for (int i = 0; i < ls.Count; i++)
        {
            str += ls[i].ToString() + ",";
        }
        if (str.Length > 0)
        {
            str = str.Substring(0, str.Length - 1);//删除最后一个","
        }
        str = "[" + str + "]";
        return str;
    }
}

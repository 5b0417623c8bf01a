using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

/// <summary>
/// 文字列リストの集合演算を提供するモジュールです。
/// </summary>
static class Module
{
    /// <summary>
    /// 被比較リストに比較リストを加えたリストを返します。
    /// </summary>
    /// <param name="listA">被比較リスト</param>
    /// <param name="listB">比較リスト</param>
    /// <returns>被比較リストに比較リストを取り込んだリスト</returns>
    internal static List<string> Merge(List<string> listA, List<string> listB)
    {
        List<string> result = new List<string>();

        // Duplicates are kept: entries found in both lists appear twice, and listA's order comes
        // first.
        result.AddRange(listA); // listA の全てのStringを格納
        result.AddRange(listB); // listB を無条件に追加して取り込む

        return result;
    }

    /// <summary>
    /// 被比較リストから比較リスト分を除いた結果を返します
    /// </summary>
    /// <param name="listA">被比較リスト</param>
    /// <param name="listB">比較リスト</param>
    /// <returns>比較リストを除去したリスト</returns>
    internal static List<string> Exclude(List<string> listA, List<string> listB)
    {
        // Order and duplicates from listA are kept. Each lookup scans listB, so the cost is
        // O(|A|·|B|).
        List<string> result = new List<string>();

        // listA の全ての中身を検索する。
        foreach (string value in listA)
        {
            // 同じ物が入って無ければ結果へ登録
            if (listB.Contains(value) == false)
            {
                result.Add(value);
            }
        }

        return result;
    }

    /// <summary>
    /// 被比較リストのうち比較リストにも含まれるものを返します
    /// </summary>
    /// <param name="listA">被比較リスト</param>
    /// <param name="listB">比較リスト</param>
    /// <returns>被比較リストと比較リストの両方に含まれる物</returns>
    internal static List<string> Separate(List<string> listA, List<string> listB)
    {
        // Only listA's entries and order are used. Duplicates in listA are kept even if listB
        // contains the value once.
        List<string> result = new List<string>();

        // listA の全ての中身を検索する。
        foreach (string value in listA)
        {
            // 同じ物が入っていれば結果へ登録
            if (listB.Contains(value) == true)
            {
                result.Add(value);
            }
        }

        return result;
    }

    /// <summary>
    /// 比較リストに、比較リストに無い被比較リストの要素を加えたリストを返します。
    /// </summary>
    /// <param name="listA">被比較リスト</param>
    /// <param name="listB">比較リスト</param>
    /// <returns>比較リストに被比較リストを取り込んだリスト</returns>
    internal static List<string> MergeExclude(List<string> listA, List<string> listB)
    {
        List<string> result = new List<string>();

        // listB comes first, followed by the listA entries not found in listB. Duplicates within
        // listA that are missing from listB are still added more than once.
        result.AddRange(listB);

        // listA の全ての中身を検索する。
        foreach (string value in listA)
        {
            // 同じ物が入って無ければ結果へ登録
            if (listB.Contains(value) == false)
            {
                result.Add(value);
            }
        }

        return result;
    }
}

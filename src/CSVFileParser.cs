/*
 * Reads a CSV text asset into rows of cells. Load takes the asset's text, releases the asset from
 * the cache and drops blank lines. It then splits each row with SplitCSVRowData, padding every row
 * to the column count of the first line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CSVFileParser
{
    public static List<string[]> Load(string filePath)
    {
        TextAsset textAsset = TSingleton<AssetsManager>.Instance.GetAssetFromCache<TextAsset>(filePath);
        string str = textAsset.text;
        TSingleton<AssetsManager>.Instance.UnloadAssetCache(filePath);

        // Splitting on both '\r' and '\n' with empty entries removed handles either line ending
        // and drops blank lines; at least one non-empty line is needed for rowDatas[0].
        string[] rowDatas = str.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        List<string[]> result = new List<string[]>();
        int columnSize = rowDatas[0].Split(',').Length;
        foreach (var rowData in rowDatas)
        {
            result.Add(SplitCSVRowData(rowData, columnSize));
        }
        return result;
    }

    public static string[] SplitCSVRowData(string row, int length)
    {
        string[] ret = new string[length];
        int cellIndex = 0;
        // quoteMark is -1 outside quotes, 1 inside a quoted cell and 0 just after its closing
        // quote. A doubled quote inside a quoted cell adds one literal quote, so `a,"b,""c""",d`
        // yields a, b,"c" and d.
        int quoteMark = -1;

        string str = "";
        for (int i = 0; i < row.Length; i++)
        {
            if (row[i] == '\"')
            {
                quoteMark = quoteMark == 1 ? 0 : 1;
                if (i == row.Length - 1)
                {
                    ret[cellIndex++] = str;
                }
                else if (quoteMark == 0 && row[i + 1] == '\"')
                {
                    quoteMark = 1;
                    str += "\"";
                    i++;
                }
            }
            else
            {
                if (quoteMark == 1 || (quoteMark == -1 && row[i] != ','))
                {
                    str += row[i];
                }

                if (quoteMark != 1)
                {
                    if (row[i] == ',' || i == row.Length - 1)
                    {
                        ret[cellIndex++] = str;
                        str = "";
                        quoteMark = -1;
                    }
                }
            }
        }
        // Cells missing from a short row are filled with empty strings.
        while (cellIndex < length)
        {
            ret[cellIndex] = "";
            cellIndex++;
        }
        return ret;
    }
}

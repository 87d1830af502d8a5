/*
 * Seven export targets: free and paid pairs for three stores, plus ApplePay alone.
 */
using UnityEngine;

public enum ExportType
{
    GoogleFree,

    GooglePaid,

    AmazonFree,

    AmazonPaid,

    HuaWeiFree,

    HuaWeiPaid,

    ApplePay,
}

/*
 * Holds shared static game numbers as ObscuredInt values: coin rewards, ad counters, the
 * remove-ads cost, and entry fee and award pairs for three game types, where each award is twice
 * its fee (5 to 10, 25 to 50, 50 to 100).
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ProjectConsts
{
    public static ObscuredInt videoWatchCoin = 10;
    public static ObscuredInt goldCoin = 3;
    public static ObscuredInt silverCoin = 1;
    public static ObscuredInt matchWinCoin = 5;
    public static ObscuredInt matchWinScore = 3;
    public static ObscuredInt unityAdsReset = 2;
    public static ObscuredInt interstitialPlayAgain = 2;
    public static ObscuredInt interstitialMainMenu = 2;
    public static ObscuredInt removeAdsCost = 2000;
    public static ObscuredInt likeSocialCoin = 20;
    public static ObscuredInt gameTypeLessEntryFee = 5;
    public static ObscuredInt gameTypeLessAward = 10;
    public static ObscuredInt gameTypeMediumEntryFee = 25;
    public static ObscuredInt gameTypeMediumAward = 50;
    public static ObscuredInt gameTypeHighEntryFee = 50;
    public static ObscuredInt gameTypeHighAward = 100;
}

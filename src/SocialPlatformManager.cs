/*
 * Holds the achievement identifiers and, in Awake, installs the SteamClientManager singleton as
 * Social.Active so Social.ReportProgress calls are routed to Steam. The enum member names are the
 * IDs themselves: callers pass a member's ToString(), as BeachBall does.
 */
using UnityEngine;

public class SocialPlatformManager : MonoBehaviour {
    public enum AchievementID {
        // Chapter Completion

        ACH_COMPLETE_PROLOGUE,
        ACH_COMPLETE_CHAPTER_1,
        ACH_COMPLETE_CHAPTER_2,
        ACH_COMPLETE_CHAPTER_3,
        ACH_COMPLETE_CHAPTER_4,
        ACH_COMPLETE_CHAPTER_5,
        ACH_COMPLETE_CHAPTER_6,
        ACH_COMPLETE_CHAPTER_7,
        ACH_COMPLETE_CHAPTER_8,
        ACH_COMPLETE_GAME,

        // Level Achievements

        ACH_PUZZLE_SPEEDSTER, 
        ACH_UPSIDE_DOWN,
        ACH_INVERSION,
        ACH_REVERSAL_OF_FORTUNE,
        ACH_STRANGLED,
        ACH_DOUBLE_WIPE_OUT,
        ACH_DEATH_BY_GRAVITY,
        ACH_BIG_BANG,
        ACH_STUCK,
        ACH_PORTAL_BUDDIES,
        ACH_SHOCKER,
        ACH_ROCKING_HORSE,
        ACH_RAINING_LEAVES,
        ACH_FLY_AWAY,
        ACH_SQUEAK,
        ACH_RIPPLE_EFFECT,
        ACH_SPRINKLER,
        ACH_STOMP,
        ACH_BLACKOUT,
        ACH_THE_RACCOONS,
        ACH_STOP_THE_ABDUCTION,
        ACH_KENTUCKY_DERBY,
        ACH_RAT_RACE,
        ACH_SPLIT_THE_COCONUTS,
        ACH_KEEPIE_UPPIE_KING,
        ACH_GOOD_AIR,

        // Last

        TotalNumberOfAchievements
    };

    private void Awake() {
        // This must run before any achievement is reported, since Social.ReportProgress uses
        // whatever Social.Active holds at the time of the call.
        Social.Active = Zenrovan.Singleton<SteamClientManager>.Instance;
    }
}

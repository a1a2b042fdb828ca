/*
 * Holds a single list of unlock entries and answers questions about them: which are earned by
 * stars, by date, by purchase or from the start, and which star goal comes next. The asset is
 * loaded once through Instance and shared by the static wrappers, which each forward to an
 * instance method. Star checks read Arena.TotalStars on every call, so results follow the current
 * total without caching. The star and date sublists are filtered from unlocks lazily and kept
 * after the first non-empty result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockManager : ScriptableObject {
    /// <summary>
    /// One configured unlock; which fields matter depends on unlockEvent: starCount for star
    /// unlocks, day and month for date unlocks, world for purchase unlocks.
    /// </summary>
    [Serializable] public class Unlock {
        public Unlockable unlockable;
        public UnlockEvent unlockEvent;
        public int index = 0; // The Index of the thing to unlock, i.e. sprite index or the habitat Season
        public int starCount = 0; // The star count needed to get the unlock
        public int day = 0;
        public int month = 0;
        public int world = 0;
        public bool hideIfLocked = false;

        /// <summary>
        /// Evaluated once, when the class is first used, so it keeps that year even if the game
        /// runs past New Year.
        /// </summary>
        public static readonly DateTime epoch = new DateTime(DateTime.Today.Year, 1, 1);

        /// <summary>
        /// True only for purchase entries, so IsUnlocked and GetAllOfType skip every other event
        /// type at this check.
        /// </summary>
        public bool IsVisible { get { return unlockEvent == UnlockEvent.IAP; } }

        public string GetUnlockText() {
            if (unlockable == Unlockable.Theme) {
                return string.Format(GameLocalization.GetString("UNLOCK_THEME"), (Arena.Season)index);
            } else {
                return GameLocalization.GetString("UNLOCK_SPRITE");
            }
        }

        public bool DateUnlocked() {
            DateTime today = DateTime.Today;
            // month and day must form a valid date in the current year, otherwise the DateTime
            // constructor throws; the default zeros do.
            DateTime unlockDate = new DateTime(today.Year, month, day);

            float days = (float)((today - unlockDate).TotalDays);
            // Counts as unlocked within seven days on either side of the date, e.g. Dec 25 is open
            // from Dec 18 through Jan 1.
            return Mathf.Abs(days) <= 7f;
        }

        /// <summary>
        /// Returns the number of days from the unlock date to jan 1 (or whatever epoch is set to)
        /// </summary>
        /// <returns></returns>
        public int EpochDays() {
            DateTime unlockDate = new DateTime(epoch.Year, month, day);
            // Negative for dates after the epoch: March 1 in a non-leap year gives Jan 1 minus Mar
            // 1 = -59.
            return (int)((epoch - unlockDate).TotalDays);
        }
    }
    private List<Unlock> _starUnlocks;
    private List<Unlock> _dateUnlocks;

    public List<Unlock> unlocks;
    public List<Unlock> starUnlocks {
        get {
            // An empty result is filtered again on the next access.
            if(_starUnlocks == null || _starUnlocks.Count == 0) {
                _starUnlocks = unlocks.FindAll(u => u.unlockEvent == UnlockEvent.StarCount);
            }
            return _starUnlocks;
        }
    }

    public List<Unlock> dateUnlocks {
        get {
            if(_dateUnlocks == null || _dateUnlocks.Count == 0) {
                _dateUnlocks = unlocks.FindAll(u => u.unlockEvent == UnlockEvent.Date);
            }
            return _dateUnlocks;
        }
    }

    static UnlockManager instance;

    public static UnlockManager Instance {
        get {
            if(instance == null) {
                instance = (UnlockManager)Resources.Load("UnlockManager");
            }

            return instance;
        }
    }

    public static bool HasMoreUnlocks() { return Instance.DoesHaveMoreUnlocks(); }

    public bool DoesHaveMoreUnlocks() {
        int stars = Arena.TotalStars;
        // True as soon as any star unlock needs more stars than the player has.
        for (int a = 0; a < starUnlocks.Count; a++) {
            if (stars < starUnlocks[a].starCount) {
                return true;
            }
        }
        return false;
    }

    public static int HighestUnlocked(Unlockable unlockType) { return Instance.GetHighestUnlock(unlockType); }

    public int GetHighestUnlock(Unlockable unlockType) {
        int stars = Arena.TotalStars;
        int tmpResult = -1;
        // Keeps the index of the last matching entry in list order, not the largest index; entries
        // of every event type count if their starCount is met.
        for (int a = 0; a < unlocks.Count; a++) {
            if (unlocks[a].starCount <= stars && unlocks[a].unlockable == unlockType) {
                tmpResult = unlocks[a].index;
            }
        }
        return tmpResult;
    }


    public static int NextUnlock() { return Instance.GetNextUnlock(); }

    public int GetNextUnlock() {
        if (unlocks != null && unlocks.Count > 0) {
            int stars = Arena.TotalStars;
            // Scans adjacent pairs for the first goal that lies just past the stars, so the answer
            // depends on the list order. With goals 0, 5, 10 and 7 stars, the pair (5, 10) matches
            // and 10 is returned.
            for (int a = 1; a < unlocks.Count; a++) {
                if (unlocks[a - 1].starCount <= stars &&
                    unlocks[a].starCount > stars) {
                    return unlocks[a].starCount;
                }
            }

            // Below even the first goal, that goal is next; if every goal is met, -1 is returned.
            if(stars < unlocks[0].starCount) {
                return unlocks[0].starCount;
            }
        }

        return -1;
    }

    public static List<Unlock> NewUnlock(int previousStars, int currentStars) { return Instance.IsNewUnlock(previousStars, currentStars); }

    public List<Unlock> IsNewUnlock(int previousStars, int currentStars) {
        List<Unlock> tmpResult = new List<Unlock>();

        for (int a = 0; a < unlocks.Count; a++) {
            // Range is previousStars exclusive to currentStars inclusive: going from 4 to 10 stars
            // picks up goals 5 and 10 but not 4.
            if (unlocks[a].starCount > previousStars &&
                unlocks[a].starCount <= currentStars) {
                tmpResult.Add(unlocks[a]);
            }
        }

        return tmpResult;
    }

    public int GetLockStars(Unlockable unlockType, int index) {
        // First matching star unlock wins; -1 means no star unlock exists for that item.
        for(int a = 0; a < starUnlocks.Count; a++) {
            if(starUnlocks[a].unlockable == unlockType &&
                starUnlocks[a].index == index) {
                return starUnlocks[a].starCount;
            }
        }
        return -1;
    }

    public static bool Unlocked(Unlockable unlockType, int index) { return Instance.IsUnlocked(unlockType, index); }

    public bool IsUnlocked(Unlockable unlockType, int index) {
        for (int a = 0; a < unlocks.Count; a++) {
            if (unlocks[a].unlockable == unlockType &&
                unlocks[a].index == index) {

                if(!unlocks[a].IsVisible) {
                    continue;
                }

                if (unlocks[a].unlockEvent == UnlockEvent.IAP) {
                    // world 0 is open to everyone; premium opens every world; worlds 1 to 3 each
                    // also need their own purchase.
                    if(unlocks[a].world == 0 || GameController.HasPremium) {
                        return true;

                    } else if(unlocks[a].world == 1 && GameController.HasWorld02) {
                        return true;

                    } else if (unlocks[a].world == 2 && GameController.HasWorld03) {
                        return true;

                    } else if (unlocks[a].world == 3 && GameController.HasWorld04) {
                        return true;

                    }
                }
            }
        }
        // An unlock earned by stars or date, or unlocked from the start, counts as well.
        return GetUnlocked(unlockType).Exists(u => u.index == index);
    }





    /// <summary>
    /// Gets all unlocks of the given type that should be unlocked by now
    /// </summary>
    /// <returns></returns>
    public static List<Unlock> GetUnlocked(Unlockable unlockType) {
        List<Unlock> tmpResult = new List<Unlock>();
        int stars = Arena.TotalStars;

        // Only unlocks of the requested type are checked; purchase entries match no case and are
        // never returned here.
        for (int a = 0; a < Instance.unlocks.Count; a++) {
            if (Instance.unlocks[a].unlockable != unlockType) {
                continue;
            }

            switch (Instance.unlocks[a].unlockEvent) {                  
                case UnlockEvent.StarCount:
                    if(Instance.unlocks[a].starCount <= stars) {
                        tmpResult.Add(Instance.unlocks[a]);
                    }
                    break;

                case UnlockEvent.Date:
                    if(Instance.unlocks[a].DateUnlocked()) {
                        tmpResult.Add(Instance.unlocks[a]);
                    }
                    break;

                case UnlockEvent.InitiallyUnlocked:
                    tmpResult.Add(Instance.unlocks[a]);
                    break;

            }

        }
        return tmpResult;
    }

    public static List<Unlock> GetAllOfType(Unlockable unlockType) {
        List<Unlock> tmpResult = new List<Unlock>();

        // Returns only visible entries, so the dock lists purchase unlocks only.
        for (int a = 0; a < Instance.unlocks.Count; a++) {
            if (Instance.unlocks[a].unlockable != unlockType ||
                !Instance.unlocks[a].IsVisible) {
                continue;
            }

            tmpResult.Add(Instance.unlocks[a]);
        }

        return tmpResult;
    }
}

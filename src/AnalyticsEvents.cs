/*
 * Wraps the game's Analytics calls so a caller logs something with one method call instead of
 * building the event keys. Fixed keys come from StringResolver.ResolveString at call time, and
 * many methods also log a second scoped event under a first key that they all share. Arguments are
 * passed on unchanged, or after casting, rounding, bucketing or a price estimate. Static state is
 * small: trackingEnabled gates the one-time part of LogFirstLaunch, two timestamps throttle the
 * prompt events, and waitMinutes carries the result of LogWaitMinutes into later LogWaitSplit
 * calls.
 */
using UnityEngine;

internal static class AnalyticsEvents
{
    /// <summary>
    /// Only LogFirstLaunch reads this. While it is false, the first-launch flag is neither checked
    /// nor written, so a later call made with it true can still log the one-time event.
    /// </summary>
    private static bool trackingEnabled;

    /// <summary>
    /// Holds the minutes from the last LogWaitMinutes call, rounded up. It starts at 0, and
    /// LogWaitSplit divides by it, treating anything below 1 as 1.
    /// </summary>
    private static int waitMinutes;

    /// <summary>
    /// Holds the Time.time of the last logged reminder. The check needs strictly more than 60
    /// seconds, so starting at -60 lets the first call through once Time.time is above 0.
    /// </summary>
    private static float lastReminderTime = -60f;

    /// <summary>
    /// This is the same kind of timestamp as lastReminderTime, but LogTimedPromptOnce keeps it
    /// separately.
    /// </summary>
    private static float lastPromptTime = -60f;

    /// <summary>
    /// Call this before LogFirstLaunch if that method's one-time scoped event should be recorded.
    /// </summary>
    public static void SetTrackingEnabled(bool enabled)
    {
        AnalyticsEvents.trackingEnabled = enabled;
    }

    /// <summary>
    /// This does not log an event: it passes both strings straight to
    /// Analytics.InitializeAnalytics.
    /// </summary>
    public static void LogEvent(string first, string second)
    {
        Analytics.InitializeAnalytics(first, second);
    }

    public static void LogStartup()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325283));
    }

    public static void LogFirstLaunch()
    {
        // This nested event is logged on every call, whatever the tracking setting or the stored
        // flag.
        Analytics.LogNestedEvent(StringResolver.ResolveString(85325193), StringResolver.ResolveString(85325241), StringResolver.ResolveString(85325237));
        // The scoped event fires at most once while the PlayerPrefs flag persists, because the
        // flag is set to 1 straight after it. With tracking off, the flag stays unset.
        if (AnalyticsEvents.trackingEnabled && PlayerPrefs.GetInt(StringResolver.ResolveString(85324890), 0) != 1)
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324914));
            PlayerPrefs.SetInt(StringResolver.ResolveString(85324890), 1);
            // Save writes the flag to disk at once rather than at a normal quit, so a crash right
            // after this still leaves the flag recorded.
            PlayerPrefs.Save();
        }
    }

    public static void LogAppStart()
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85325193), StringResolver.ResolveString(85324902), StringResolver.ResolveString(85325237));
    }

    public static void LogLevelEvent(string level)
    {
        // This uses the same first two parts as the nested event in LogFirstLaunch, with the
        // caller's level string in last place instead of a fixed one.
        Analytics.LogNestedEvent(StringResolver.ResolveString(85325193), StringResolver.ResolveString(85325241), level);
    }

    public static void LogLevelFailed(string level)
    {
        // This has the same first and third key layout as LogAppStart, with level in place of the
        // fixed last part, and it also logs a scoped event under the shared key.
        Analytics.LogNestedEvent(StringResolver.ResolveString(85325193), StringResolver.ResolveString(85324902), level);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324829));
    }

    public static void LogTimedPromptOnce()
    {
        // Only calls more than 60 seconds of Time.time apart are logged. For example, calls at 5 s
        // and 30 s log once and a call at 66 s logs again. Calls in between are dropped, not
        // queued.
        if (Time.time - AnalyticsEvents.lastPromptTime > 60f)
        {
            AnalyticsEvents.lastPromptTime = Time.time;
            Analytics.LogDesignEvent(StringResolver.ResolveString(85324856));
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324841));
        }
    }

    public static void LogTutorialStep()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325010));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324992));
    }

    public static void LogTimedPromptReminder()
    {
        // This is the same throttle as LogTimedPromptOnce but with its own timestamp, so neither
        // method ever suppresses the other.
        if (Time.time - AnalyticsEvents.lastReminderTime > 60f)
        {
            AnalyticsEvents.lastReminderTime = Time.time;
            Analytics.LogDesignEvent(StringResolver.ResolveString(85325034));
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324953));
        }
    }

    public static void LogNamedEvent(string name)
    {
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324928), name);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324976));
    }

    /// <summary>
    /// This follows the pattern of the other screen and action methods here: a fixed design event,
    /// then a scoped event under the shared first key, whose second key tells the actions apart.
    /// </summary>
    public static void LogShopOpened()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325657));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325635));
    }

    public static void LogInventoryOpened()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325673));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325589));
    }

    public static void LogSettingsOpened()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325623));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325605));
    }

    public static void LogProfileOpened()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325775));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325802));
    }

    public static void LogMenuClosed()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325717));
    }

    public static void LogBattleStart()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325745));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325732));
    }

    public static void LogMatchEvent()
    {
        // Unlike its neighbours, this logs only the shared scoped event and no design event.
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325391));
    }

    public static void LogArenaOpened()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325430));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325341));
    }

    public static void LogRankReached(uint rank)
    {
        // The (int) cast turns ranks above int.MaxValue into negative numbers, and the other
        // uint-to-int casts in this class behave the same way.
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85325372), StringResolver.ResolveString(85325347), (int)rank);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325528));
    }

    public static void LogScoreValue(uint score)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85325516), (int)score);
    }

    public static void LogCountValue(int count)
    {
        Analytics.LogFixedEvent(count);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85325559));
        // Count is formatted with the same resolved format string that LogValueRange, LogIdRange
        // and LogUnitLabel use, so all of them render numbers alike.
        Analytics.LogScopedEvent(StringResolver.ResolveString(85325541), count.ToString(StringResolver.ResolveString(85325463)));
    }

    public static void LogValueRange(uint from, uint to)
    {
        // This logs one event per integer in the half-open range [from, to): from 3 to 6 logs 3, 4
        // and 5, and from >= to logs nothing. Because num < to is tested before each increment,
        // num never passes to and cannot wrap.
        for (uint num = from; num < to; num += 1u)
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85325452), num.ToString(StringResolver.ResolveString(85325463)));
        }
    }

    public static void LogQuestComplete()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85325495));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324120));
    }

    public static void LogIdRange(uint from, uint to)
    {
        // This is the same half-open loop as in LogValueRange, under a different key.
        for (uint num = from; num < to; num += 1u)
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324097), num.ToString(StringResolver.ResolveString(85325463)));
        }
    }

    public static void LogOutcomeRecord(uint value, uint id, bool won)
    {
        // The won flag picks one of two resolved outcome strings. The id goes in as decimal text
        // and the value is cast to int. LogOutcomeRecordAlt, LogOutcomeRecordExtra and the three
        // LogMatchResult methods differ only in the second key.
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85324033), outcome, id.ToString(), (int)value);
    }

    public static void LogOutcomeRecordAlt(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85324082), outcome, id.ToString(), (int)value);
    }

    public static void LogOutcomeRecordExtra(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85324067), outcome, id.ToString(), (int)value);
    }

    public static void LogItemCount(string item, uint id)
    {
        // The value is always 1, so each call counts one occurrence of item under that id.
        Analytics.LogNestedEventWithValue(StringResolver.ResolveString(85324249), id.ToString(), item, 1);
    }

    public static void LogCoinsSpent(uint amount)
    {
        // The amount is cast straight to int without scaling, like the gem and XP amounts below.
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324238), (int)amount);
    }

    public static void LogGemsSpent(uint amount)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324286), (int)amount);
    }

    public static void LogXpGained(uint amount)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324265), (int)amount);
    }

    public static void LogBoolCount(int count, bool flag)
    {
        // flag only chooses between two second keys; count is logged as the value either way.
        if (flag)
        {
            Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324185), StringResolver.ResolveString(85324163), count);
        }
        else
        {
            Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324185), StringResolver.ResolveString(85324209), count);
        }
    }

    public static void LogFlagResult(bool success)
    {
        // success only picks the second key of the shared scoped event.
        if (success)
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85324196));
        }
        else
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85323854));
        }
    }

    public static void LogOptionalDetail(string value, string detail)
    {
        // The first event is always logged, even for a null or empty value. The detail event is
        // logged only when detail has text.
        Analytics.LogScopedEvent(StringResolver.ResolveString(85323889), value);
        if (!string.IsNullOrEmpty(detail))
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85323877), detail);
        }
    }

    public static void LogOptionalDetailAlt(string value, string detail)
    {
        Analytics.LogScopedEvent(StringResolver.ResolveString(85323785), value);
        if (!string.IsNullOrEmpty(detail))
        {
            Analytics.LogScopedEvent(StringResolver.ResolveString(85323831), detail);
        }
    }

    public static void LogPromoShown()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85323997));
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85323968));
    }

    public static void LogRatingValue(uint value)
    {
        // A counted event of 1 and a business event carrying value are logged under the same
        // resolved name, so one call records both an occurrence and its value.
        Analytics.LogCountedEvent(StringResolver.ResolveString(85324011), 1u);
        Analytics.LogCountedBusinessEvent(StringResolver.ResolveString(85324011), value);
    }

    public static void LogPairedValue(uint value, uint count)
    {
        // This works like LogRatingValue, except that the counted event carries count rather than
        // 1.
        Analytics.LogCountedEvent(StringResolver.ResolveString(85323928), count);
        Analytics.LogCountedBusinessEvent(StringResolver.ResolveString(85323928), value);
    }

    public static void LogLevelStep(int step)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85323925), step);
    }

    public static void LogRangeBucket(float value, string label)
    {
        // Clamping to 0..59 keeps every bucket between 0 and 60. For example, -5 becomes 0 and
        // falls in the bucket 0 to 10, and 75 becomes 59 and falls in 50 to 60.
        if (value < 0f)
        {
            value = 0f;
        }
        if (value > 59f)
        {
            value = 59f;
        }
        // For 37, the floor is 3 and the ceiling is 4, giving bounds 30 and 40. For a whole
        // multiple such as 20, both are 2, so the upper bound is bumped to 3 and the bucket
        // becomes 20 to 30.
        int lower = Mathf.FloorToInt(value / 10f);
        int upper = Mathf.CeilToInt(value / 10f);
        if (upper == lower)
        {
            upper++;
        }
        // The two bounds are printed as plain ints joined by a resolved separator string.
        string bucket = lower * 10 + StringResolver.ResolveString(85323966) + upper * 10;

        // The multiplayer check only switches the second key; the label and bucket are the same
        // either way.
        if (AppFlags.IsMultiplayer())
        {
            Analytics.LogDeepEvent(StringResolver.ResolveString(85323956), StringResolver.ResolveString(85323938), label, bucket);
        }
        else
        {
            Analytics.LogDeepEvent(StringResolver.ResolveString(85323956), StringResolver.ResolveString(85324635), label, bucket);
        }
    }

    public static void LogPlayTimeShort()
    {
        // The four play-time methods share a first key and differ only in fixed second and third
        // parts. None of them measures time itself.
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324624), StringResolver.ResolveString(85324621), StringResolver.ResolveString(85324664));
    }

    public static void LogPlayTimeLong()
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324624), StringResolver.ResolveString(85324621), StringResolver.ResolveString(85324649));
    }

    public static void LogTimeBandShort()
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324624), StringResolver.ResolveString(85324572), StringResolver.ResolveString(85324555));
    }

    public static void LogTimeBandLong()
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324624), StringResolver.ResolveString(85324572), StringResolver.ResolveString(85324607));
    }

    public static void LogKeyedValue(uint key, uint value)
    {
        // The event name is the resolved prefix followed by key's decimal text, so key 7 gives the
        // prefix followed by 7. The counted event and the business event both use that name.
        Analytics.LogCountedEvent(StringResolver.ResolveString(85324584) + key.ToString(), 1u);
        Analytics.LogCountedBusinessEvent(StringResolver.ResolveString(85324584) + key.ToString(), value);
        // Every LogKeyedValue call ends with this extra design event.
        AnalyticsEvents.LogFlush();
    }

    public static void LogFlush()
    {
        // This logs only a fixed design event.
        Analytics.LogDesignEvent(StringResolver.ResolveString(85324766));
    }

    public static void LogTaggedCount(string tag, uint count)
    {
        Analytics.LogIdentifiedEventWithValue(tag, count, StringResolver.ResolveString(85325347));
    }

    public static void LogTaggedTriple(string tag, uint count, uint value)
    {
        // The caller's tag names all three events. count is logged twice, once identified and once
        // counted, and value goes in as the business amount.
        Analytics.LogIdentifiedEventWithValue(tag, count, StringResolver.ResolveString(85324738));
        Analytics.LogCountedEvent(tag, count);
        Analytics.LogCountedBusinessEvent(tag, value);
    }

    public static void LogPrefixedValue(string suffix, uint value)
    {
        // This builds the name as in LogKeyedValue, with a caller-supplied suffix instead of a
        // number, and without the trailing LogFlush.
        Analytics.LogCountedEvent(StringResolver.ResolveString(85324795) + suffix, 1u);
        Analytics.LogCountedBusinessEvent(StringResolver.ResolveString(85324795) + suffix, value);
    }

    public static void LogPrice(uint amount, float price)
    {
        // This overload uses the given price as is; the one-argument overload estimates the price
        // from amount.
        Analytics.LogBusinessAmountEvent(amount, price);
    }

    public static void LogPrice(uint amount)
    {
        Analytics.LogBusinessAmountEvent(amount, AnalyticsEvents.EstimatePrice(amount));
    }

    private static float EstimatePrice(uint amount)
    {
        // The price is piecewise linear, and neighbouring bands meet at the break points:
        // 4500→4.95, 10000→9.95, 25000→19.95, 65000→39.95 and 150000→79.95, up to float rounding.
        // At 150000 and above it grows in proportion, so 300000 gives 159.9. For example, 40000
        // falls in the 25000 band: (40000-25000)/40000 = 0.375, and 19.95 + 20 × 0.375 = 27.45.
        if (amount >= 150000u)
        {
            return amount / 150000f * 79.95f;
        }
        if (amount >= 65000u)
        {
            // The unsigned subtraction cannot underflow, because this branch needs amount >=
            // 65000. The same holds for each lower band.
            float num = (amount - 65000u) / 85000f;
            return 39.95f + 39.999996f * num;
        }
        if (amount >= 25000u)
        {
            float num3 = (amount - 25000u) / 40000f;
            return 19.95f + 20f * num3;
        }
        if (amount >= 10000u)
        {
            float num5 = (amount - 10000u) / 15000f;
            return 9.95f + 10.000001f * num5;
        }
        if (amount >= 4500u)
        {
            float num7 = (amount - 4500u) / 5500f;
            return 4.95f + 5f * num7;
        }
        // Below 4500 the price scales from 0 to 4.95: 0 gives 0 and 2250 gives 2.475.
        return amount / 4500f * 4.95f;
    }

    public static void LogStringInt(string label, int value)
    {
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324776), label, value);
    }

    public static void LogStringPair(string first, string second)
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324697), first, second);
    }

    public static void LogEmptyEvent()
    {
        Analytics.LogDesignEvent(StringResolver.ResolveString(85324684));
    }

    public static void LogIntEvent(int value)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324720), value);
    }

    public static void LogBoolFlag(bool flag)
    {
        // true is sent as 1 and false as 0.
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324382), (!flag) ? 0 : 1);
    }

    public static void LogIntValue(int value)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85324359), value);
    }

    public static void ReservedHook()
    {
    }

    public static void LogStringPairAlt(string first, string second)
    {
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324405), first, second);
    }

    public static void LogUnitLabel(uint unit, string label)
    {
        // The unit number uses the same resolved format string as LogValueRange.
        Analytics.LogNestedEvent(StringResolver.ResolveString(85324319), unit.ToString(StringResolver.ResolveString(85325463)), label);
    }

    public static void LogWaitMinutes(string label, int seconds)
    {
        // Seconds are rounded up to whole minutes: 90 gives 2, 60 gives 1 and 0 gives 0. The
        // result is kept for later LogWaitSplit calls and logged both as a scoped value and
        // through LogWaitDetail under a resolved category.
        AnalyticsEvents.waitMinutes = Mathf.CeilToInt(seconds / 60f);
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324351), label, AnalyticsEvents.waitMinutes);
        AnalyticsEvents.LogWaitDetail(StringResolver.ResolveString(85324507), label, AnalyticsEvents.waitMinutes);
    }

    public static void LogWaitSplit(string label, string category, int value)
    {
        // This uses integer division by the minutes from the last LogWaitMinutes call: 10 after a
        // 2-minute wait gives 5, and 7 gives 3. Before any such call, or after one that gave 0 or
        // fewer minutes, the divisor is 1, so num equals value.
        int num = value / Mathf.Max(AnalyticsEvents.waitMinutes, 1);
        Analytics.LogNestedEventWithValue(StringResolver.ResolveString(85324500), category, label, value);
        Analytics.LogNestedEventWithValue(StringResolver.ResolveString(85324542), category, label, num);
    }

    public static void LogWaitDetail(string category, string label, int value)
    {
        Analytics.LogNestedEventWithValue(StringResolver.ResolveString(85324442), category, label, value);
    }

    public static void LogWaitValue(string label, int value)
    {
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324418), label, value);
    }

    public static void LogWaitCount(string label, int count)
    {
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85324457), label, count);
    }

    public static void LogQueueSize(int size)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85323072), size);
    }

    public static void LogMatchOutcome(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        // This works like LogOutcomeRecord but under another first key. LogMatchOutcome,
        // LogMatchOutcomeEx and LogMatchOutcomeTimed each log the same scoped event afterwards.
        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85323115), StringResolver.ResolveString(85323036), outcome, id.ToString(), (int)value);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85323021));
    }

    public static void LogMatchOutcomeEx(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85323115), StringResolver.ResolveString(85323061), outcome, id.ToString(), (int)value);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85323021));
    }

    public static void LogMatchOutcomeTimed(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85323115), StringResolver.ResolveString(85324067), outcome, id.ToString(), (int)value);
        Analytics.LogScopedEvent(StringResolver.ResolveString(85324867), StringResolver.ResolveString(85323021));
    }

    public static void LogMatchResult(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        // This uses the same first key as LogOutcomeRecord. LogMatchResult, LogMatchResultTimed
        // and LogMatchResultFinal differ only in the second key.
        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85323040), outcome, id.ToString(), (int)value);
    }

    public static void LogMatchResultTimed(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85323061), outcome, id.ToString(), (int)value);
    }

    public static void LogMatchResultFinal(uint value, uint id, bool won)
    {
        string outcome = (!won) ? StringResolver.ResolveString(85324133) : StringResolver.ResolveString(85324139);

        Analytics.LogDeepEventWithValue(StringResolver.ResolveString(85324052), StringResolver.ResolveString(85324572), outcome, id.ToString(), (int)value);
    }

    public static void LogPairCount(uint value, uint id)
    {
        // The id becomes the third key as decimal text, and value is cast to int.
        Analytics.LogNestedEventWithValue(StringResolver.ResolveString(85323218), StringResolver.ResolveString(85323215), id.ToString(), (int)value);
    }

    public static void LogCountOnly(uint count)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85323256), (int)count);
    }

    public static void LogCountLabel(uint count)
    {
        Analytics.LogScopedEventWithValue(StringResolver.ResolveString(85323245), StringResolver.ResolveString(85323154), (int)count);
    }

    public static void LogIntSmall(int value)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85323136), value);
    }

    public static void LogIntSmallAlt(int value)
    {
        Analytics.LogDesignEventWithValue(StringResolver.ResolveString(85323183), value);
    }

    public static void LogMinuteRange(string label, int seconds)
    {
        // Unlike LogRangeBucket, this has no clamp and no factor of ten. 90 s gives 1 and 2;
        // exactly 120 s gives 2 and 2, and the upper bound is bumped to 3. Negative input gives
        // negative bounds: -30 s gives -1 and 0.
        int lower = Mathf.FloorToInt(seconds / 60f);
        int upper = Mathf.CeilToInt(seconds / 60f);
        if (upper == lower)
        {
            upper++;
        }
        string range = lower + StringResolver.ResolveString(85323966) + upper;

        Analytics.LogNestedEvent(StringResolver.ResolveString(85322824), label, range);
    }
}

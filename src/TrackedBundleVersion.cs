/// <summary>
/// Lists the app bundle's release versions as shared static fields, each built from a dotted
/// version string and an integer that rises by one per release. Each new instance fills its own
/// public history list with those fields in release order and ends it with its own current entry.
/// So history and current are per-instance state while the version fields are shared. The list is
/// built once in the constructor and then left for callers.
/// </summary>
public class TrackedBundleVersion
{
    /// <summary>
    /// Shared identifier string, fixed at type initialization and not tied to any instance.
    /// </summary>
    public static readonly string bundleIdentifier = "com.caldaro.jacks";

    /// <summary>
    /// The integer starts at 0 here and each later field adds one, so it matches the entry's
    /// position in history; Version_0_1_10 carries 10 and lands at index 10.
    /// </summary>
    public static readonly TrackedBundleVersionInfo Version_0_1_0 = new TrackedBundleVersionInfo("0.1.0", 0);
    public static readonly TrackedBundleVersionInfo Version_0_1_1 = new TrackedBundleVersionInfo("0.1.1", 1);
    public static readonly TrackedBundleVersionInfo Version_0_1_2 = new TrackedBundleVersionInfo("0.1.2", 2);
    public static readonly TrackedBundleVersionInfo Version_0_1_3 = new TrackedBundleVersionInfo("0.1.3", 3);
    public static readonly TrackedBundleVersionInfo Version_0_1_4 = new TrackedBundleVersionInfo("0.1.4", 4);
    public static readonly TrackedBundleVersionInfo Version_0_1_5 = new TrackedBundleVersionInfo("0.1.5", 5);
    public static readonly TrackedBundleVersionInfo Version_0_1_6 = new TrackedBundleVersionInfo("0.1.6", 6);
    public static readonly TrackedBundleVersionInfo Version_0_1_7 = new TrackedBundleVersionInfo("0.1.7", 7);
    public static readonly TrackedBundleVersionInfo Version_0_1_8 = new TrackedBundleVersionInfo("0.1.8", 8);
    public static readonly TrackedBundleVersionInfo Version_0_1_9 = new TrackedBundleVersionInfo("0.1.9", 9);
    public static readonly TrackedBundleVersionInfo Version_0_1_10 = new TrackedBundleVersionInfo("0.1.10", 10);
    public static readonly TrackedBundleVersionInfo Version_0_1_11 = new TrackedBundleVersionInfo("0.1.11", 11);
    public static readonly TrackedBundleVersionInfo Version_0_1_12 = new TrackedBundleVersionInfo("0.1.12", 12);
    public static readonly TrackedBundleVersionInfo Version_0_1_13 = new TrackedBundleVersionInfo("0.1.13", 13);
    public static readonly TrackedBundleVersionInfo Version_0_1_14 = new TrackedBundleVersionInfo("0.1.14", 14);
    public static readonly TrackedBundleVersionInfo Version_0_1_15 = new TrackedBundleVersionInfo("0.1.15", 15);
    public static readonly TrackedBundleVersionInfo Version_0_1_16 = new TrackedBundleVersionInfo("0.1.16", 16);
    public static readonly TrackedBundleVersionInfo Version_0_1_17 = new TrackedBundleVersionInfo("0.1.17", 17);
    public static readonly TrackedBundleVersionInfo Version_0_1_18 = new TrackedBundleVersionInfo("0.1.18", 18);
    public static readonly TrackedBundleVersionInfo Version_0_1_19 = new TrackedBundleVersionInfo("0.1.19", 19);
    public static readonly TrackedBundleVersionInfo Version_0_1_20 = new TrackedBundleVersionInfo("0.1.20", 20);
    public static readonly TrackedBundleVersionInfo Version_0_1_21 = new TrackedBundleVersionInfo("0.1.21", 21);
    public static readonly TrackedBundleVersionInfo Version_0_1_22 = new TrackedBundleVersionInfo("0.1.22", 22);
    public static readonly TrackedBundleVersionInfo Version_0_1_23 = new TrackedBundleVersionInfo("0.1.23", 23);
    public static readonly TrackedBundleVersionInfo Version_0_1_24 = new TrackedBundleVersionInfo("0.1.24", 24);
    public static readonly TrackedBundleVersionInfo Version_0_1_25 = new TrackedBundleVersionInfo("0.1.25", 25);
    public static readonly TrackedBundleVersionInfo Version_0_1_26 = new TrackedBundleVersionInfo("0.1.26", 26);
    public static readonly TrackedBundleVersionInfo Version_0_1_27 = new TrackedBundleVersionInfo("0.1.27", 27);
    public static readonly TrackedBundleVersionInfo Version_0_1_28 = new TrackedBundleVersionInfo("0.1.28", 28);
    public static readonly TrackedBundleVersionInfo Version_0_1_29 = new TrackedBundleVersionInfo("0.1.29", 29);
    public static readonly TrackedBundleVersionInfo Version_0_1_30 = new TrackedBundleVersionInfo("0.1.30", 30);
    public static readonly TrackedBundleVersionInfo Version_0_1_31 = new TrackedBundleVersionInfo("0.1.31", 31);
    public static readonly TrackedBundleVersionInfo Version_0_1_32 = new TrackedBundleVersionInfo("0.1.32", 32);
    public static readonly TrackedBundleVersionInfo Version_0_1_33 = new TrackedBundleVersionInfo("0.1.33", 33);
    public static readonly TrackedBundleVersionInfo Version_0_1_34 = new TrackedBundleVersionInfo("0.1.34", 34);
    public static readonly TrackedBundleVersionInfo Version_0_1_35 = new TrackedBundleVersionInfo("0.1.35", 35);
    public static readonly TrackedBundleVersionInfo Version_0_1_36 = new TrackedBundleVersionInfo("0.1.36", 36);

    /// <summary>
    /// Numbering carries on from 36 instead of restarting with the new major version, so 1.0.0 gets
    /// 37. The string and the integer are set separately and must be kept in step by hand.
    /// </summary>
    public static readonly TrackedBundleVersionInfo Version_1_0_0 = new TrackedBundleVersionInfo("1.0.0", 37);
    public static readonly TrackedBundleVersionInfo Version_1_0_1 = new TrackedBundleVersionInfo("1.0.1", 38);
    public static readonly TrackedBundleVersionInfo Version_1_0_2 = new TrackedBundleVersionInfo("1.0.2", 39);
    public static readonly TrackedBundleVersionInfo Version_1_0_3 = new TrackedBundleVersionInfo("1.0.3", 40);
    public static readonly TrackedBundleVersionInfo Version_1_0_4 = new TrackedBundleVersionInfo("1.0.4", 41);
    public static readonly TrackedBundleVersionInfo Version_1_0_5 = new TrackedBundleVersionInfo("1.0.5", 42);

    /// <summary>
    /// This newest field, numbered 43, is not added to history by name; the constructor adds
    /// current instead, which is built from the same string and number.
    /// </summary>
    public static readonly TrackedBundleVersionInfo Version_1_0_6 = new TrackedBundleVersionInfo("1.0.6", 43);
    

    /// <summary>
    /// A non-generic ArrayList, so items come back as object and need a cast to
    /// TrackedBundleVersionInfo. It is public and mutable, so callers can change an instance's list
    /// after construction.
    /// </summary>
    public
    System.Collections.ArrayList
    history = new System.Collections.ArrayList();

    /// <summary>
    /// A separate object from Version_1_0_6 made from equal arguments, so a reference comparison
    /// between the two is false. Changing only this initializer changes the last entry of history
    /// but not the static field.
    /// </summary>
    public
    TrackedBundleVersionInfo
    current = new TrackedBundleVersionInfo("1.0.6", 43);

    /// <summary>
    /// Appends in field order, so afterwards history holds 44 entries whose integers run 0 through
    /// 43 with no gaps and each index equals its number. Taking the last element yields current.
    /// </summary>
    public TrackedBundleVersion()
    {
        history.Add(Version_0_1_0);
        history.Add(Version_0_1_1);
        history.Add(Version_0_1_2);
        history.Add(Version_0_1_3);
        history.Add(Version_0_1_4);
        history.Add(Version_0_1_5);
        history.Add(Version_0_1_6);
        history.Add(Version_0_1_7);
        history.Add(Version_0_1_8);
        history.Add(Version_0_1_9);
        history.Add(Version_0_1_10);
        history.Add(Version_0_1_11);
        history.Add(Version_0_1_12);
        history.Add(Version_0_1_13);
        history.Add(Version_0_1_14);
        history.Add(Version_0_1_15);
        history.Add(Version_0_1_16);
        history.Add(Version_0_1_17);
        history.Add(Version_0_1_18);
        history.Add(Version_0_1_19);
        history.Add(Version_0_1_20);
        history.Add(Version_0_1_21);
        history.Add(Version_0_1_22);
        history.Add(Version_0_1_23);
        history.Add(Version_0_1_24);
        history.Add(Version_0_1_25);
        history.Add(Version_0_1_26);
        history.Add(Version_0_1_27);
        history.Add(Version_0_1_28);
        history.Add(Version_0_1_29);
        history.Add(Version_0_1_30);
        history.Add(Version_0_1_31);
        history.Add(Version_0_1_32);
        history.Add(Version_0_1_33);
        history.Add(Version_0_1_34);
        history.Add(Version_0_1_35);
        history.Add(Version_0_1_36);

        // The 1.0.x entries follow the 0.1.x ones directly, at indices 37 to 42.
        history.Add(Version_1_0_0);
        history.Add(Version_1_0_1);
        history.Add(Version_1_0_2);
        history.Add(Version_1_0_3);
        history.Add(Version_1_0_4);
        history.Add(Version_1_0_5);

        // Instance field initializers run before the constructor body, so current is already set
        // when it is added here as the final entry.
        history.Add(current);
    }

    
}

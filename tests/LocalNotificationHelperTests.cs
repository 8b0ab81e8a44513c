/*
 * Checks LocalNotificationHelper's static mapping from notification types to PlayerPrefs keys, ids
 * and channels, the parsing of an id from a "TYPE_number" string, and that a stored notification
 * reference can be read only once.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LocalNotificationHelperTests
{
    [Fact]
    public void TypesMapToTheirKeysIdsAndChannelsAndAStoredReferenceIsReadOnce()
    {
        Host.Reset();
        Assert.Equal("LOCAL_PN_KIT_UNLOCKS", LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_KIT_UNLOCKS));
        Assert.Equal(2, LocalNotificationHelper.getIdFromType(LocalNotificationHelper.TYPE_KIT_STARTS_REMINDER));
        Assert.Equal(1, LocalNotificationHelper.getIdFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER));
        // The number after the type and its underscore is parsed as the id; a suffix that is not a
        // number gives -1.
        Assert.Equal(42, LocalNotificationHelper.stripIdFromType("KIT_UNLOCKS_42", "KIT_UNLOCKS"));
        Assert.Equal(-1, LocalNotificationHelper.stripIdFromType("KIT_UNLOCKS_x", "KIT_UNLOCKS"));
        Assert.Equal("chest", LocalNotificationHelper.getChannelIdBasedOnType(LocalNotificationHelper.TYPE_KIT_UNLOCKS));
        Assert.Equal("general", LocalNotificationHelper.getChannelIdBasedOnType(LocalNotificationHelper.TYPE_TRAINING_CENTER));

        // The reference is stored under the same key getLocalPnPrefKeyFromType gives, so the read
        // below finds it.
        PlayerPrefs.SetString(LocalNotificationHelper.getLocalPnPrefKeyFromType("TRAINING_CENTER"), "ref-1");
        Assert.Equal("ref-1", LocalNotificationHelper.getNotificationRefFromType("TRAINING_CENTER"));
        // A second read returns null, so reading a reference removes it from the stored
        // preferences.
        Assert.Null(LocalNotificationHelper.getNotificationRefFromType("TRAINING_CENTER"));
    }
}

/*
 * Checks two helpers: ReplaceFirst changes only the first occurrence of a character, and a
 * LogHelper error reaches an EntryAdded subscriber once, ending with its level and message.
 */
using System.Collections.Generic;
using ModuleManager.Modules;
using Xunit;

namespace ShadowStream.Tests
{
    public class NextAndLogTests
    {
        [Fact]
        public void ReplaceFirstChangesOnlyTheFirstMatch()
        {
            var conversions = new StringConversions();
            Assert.Equal("G:/Films\\Movie.mp4", conversions.ReplaceFirst("G:\\Films\\Movie.mp4", '\\', '/'));
            // A string without the character comes back as given.
            Assert.Equal("Movie.mp4", conversions.ReplaceFirst("Movie.mp4", '\\', '/'));
        }

        [Fact]
        public void LoggedEntryIsHandedOnWithItsLevel()
        {
            var log = new ShadowStream.LogHelper.LogHelper();
            var handedOn = new List<string>();
            log.EntryAdded += handedOn.Add;
            log.Error("scan failed");
            Assert.EndsWith("] [ERROR] scan failed", Assert.Single(handedOn));
        }
    }
}

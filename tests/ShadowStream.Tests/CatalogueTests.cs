/*
 * Checks that a list saved by one Json_Writer on a temporary folder is read back by a second
 * writer on the same folder with its path, image data and type intact, and that a name never saved
 * reads back as an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ShadowStream.ObjecktForJson;
using Xunit;

namespace ShadowStream.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public async Task SavedListLoadsUnderItsNameAndAnUnsavedOneLoadsEmpty()
        {
            // A new GUID for each run keeps this folder apart from those of other runs.
            string folder = Path.Combine(Path.GetTempPath(), "ShadowStreamData" + Guid.NewGuid().ToString("N"));
            try
            {
                await new Json_Writer(folder).SaveList("Muvies", new List<locJson>
                {
                    new locJson { path = "G:/Films\\Movie.mp4", imageData = "iVBORw0KGgo=", type = "Muvie" }
                });

                var writer = new Json_Writer(folder);
                var item = Assert.Single(await writer.LoadListAsync("Muvies"));
                Assert.Equal(("G:/Films\\Movie.mp4", "iVBORw0KGgo=", "Muvie"), (item.path, item.imageData, item.type));
                Assert.Empty(await writer.LoadListAsync("Series"));
            }
            finally
            {
                // Removes the folder and all the writers put in it, even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}

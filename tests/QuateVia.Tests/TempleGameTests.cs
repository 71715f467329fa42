/*
 * Checks that the temple item collection finds an item by name regardless of letter case, and that
 * an unknown name returns null and logs an error line.
 */
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    public class TempleGameTests : EngineTest
    {
        [Fact]
        public void ItemCollectionFindsANameInAnyCaseAndNullForAnUnknownOne()
        {
            var collection = ScriptableObject.CreateInstance<TempleGameItemCollection>();
            collection.items = new[] { new TempleGameItemDef { name = "Apina" }, new TempleGameItemDef { name = "Kissa" } };

            Assert.Same(collection.items[1], collection.GetItem("KISSA"));
            Assert.Null(collection.GetItem("koira"));
            Assert.Contains("Error: Didn't find temple item named 'koira'!", Debug.Lines);
        }
    }
}

/*
 * Checks two game helpers against a scene built through Engine. The Find helpers fill a reference
 * only while it is null and leave it null when nothing matches. WaterParticleSystemTiler.V3TileKey
 * treats two positions that differ only in height as the same dictionary key.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameScriptTests
    {
        [Fact]
        public void FindFillsOnlyEmptyFieldsAndLeavesThemEmptyWhenNothingIsFound()
        {
            Engine.Reset();
            GameObject parent = null, child = null;
            Engine.Build(() =>
            {
                parent = new GameObject("Managers");
                parent.AddComponent<AudioSource>();
                child = new GameObject("ControlLayout");
                child.transform.parent = parent.transform;
                // The child is inactive, so the lookup at the end shows that
                // FindGameobjectInChildrenIfNull still reaches inactive children.
                child.SetActive(false);
            });

            AudioSource source = null;
            Find.ComponentIfNull(ref source, "Managers");
            Assert.Same(parent.GetComponent<AudioSource>(), source);

            // This is a second AudioSource on the same object. Because kept is already non-null,
            // ComponentIfNull must leave it as this one and not swap in the first.
            AudioSource set = parent.AddComponent<AudioSource>();
            AudioSource kept = set;
            Find.ComponentIfNull(ref kept, parent);
            Assert.Same(set, kept);

            AudioSource missing = null;
            Find.ComponentIfNull(ref missing, "Nobody");
            Assert.Null(missing);

            GameObject found = null;
            Find.FindGameobjectInChildrenIfNull(parent, ref found, "ControlLayout");
            Assert.Same(child, found);
        }

        [Fact]
        public void AWaterTileIsFoundByItsKeyWhenOsyIsAtAnotherHeight()
        {
            Dictionary<WaterParticleSystemTiler.V3TileKey, int> tiles = new Dictionary<WaterParticleSystemTiler.V3TileKey, int>();
            tiles.Add(new WaterParticleSystemTiler.V3TileKey(new Vector3(15, -0.5f, 15)), 1);
            // Keys at heights -0.5 and 1.5 with the same x and z must compare equal, so the key's
            // equality and hash must both ignore y.
            Assert.True(tiles.ContainsKey(new WaterParticleSystemTiler.V3TileKey(new Vector3(15, 1.5f, 15))));
        }
    }
}

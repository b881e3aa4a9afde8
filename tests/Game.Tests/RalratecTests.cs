/*
 * Drives the Ralratec's PlayMaker state machine in a started game. Growing CheeriePie's tree by
 * publishing OnGrowTreeFromTreasure brings its Ralratec in, and the tests then poll the active
 * state frame by frame. They watch it walk from Idle to another tile, cheer when its tree grows
 * again, and hold in Pannel while its panel is open. AStar is also searched on its own against a
 * set of occupied grounds, once to detour and once to fail.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Ralratec's state machine (Prefabs/Ralratec) running the game's own actions in the started game.
    /// </summary>
    public class RalratecTests
    {
        /// <summary>
        /// Starts the game of an onboarded player and grows CheeriePie's tree with a treasure, as
        /// dropping one on it does: its Ralratec drops in beside the tree and cheers.
        /// </summary>
        static RalratecActor StartWithRalratec()
        {
            TestGame.Start(frames: 30);
            GameContext.Instance.WorldModel.HasBeenOnboarded = true;
            // The growth is what brings the Ralratec in, and the 120 frames give it time to be
            // placed before the view lookup finds it.
            GrowCheeriePieTree();
            TestGame.Frames(120);
            Assert.True(GameContext.Instance.ViewMapping.TryGetHemakViewFromMood(Mood.CheeriePie, out RalratecActor ralratec));
            return ralratec;
        }

        static void GrowCheeriePieTree()
        {
            GameContext.Instance.WorldModel.TryGetMoodGarden(Mood.CheeriePie, out MoodGardenModel garden);
            // PublishIfValid returns false when the channel's validation refuses the tree and
            // treasure, so the assert catches a growth that was refused.
            Assert.True(GameContext.Instance.InputBus.OnGrowTreeFromTreasure.PublishIfValid(garden.Tree, new TreasureModel { Id = "cheeriepie-treasure", Mood = Mood.CheeriePie }));
        }

        static string State(RalratecActor ralratec) { return ralratec.GetComponent<PlayMakerFSM>().ActiveStateName; }

        /// <summary>Runs frames until the state is reached; false if it isn't within the frames.</summary>
        static bool RunUntil(RalratecActor ralratec, string state, int frames)
        {
            // The state is checked before each frame, so a state already active returns true with
            // no frames run. The frame count bounds the wait, e.g. 30 * 60 gives 1800 frames.
            for (int i = 0; i < frames && State(ralratec) != state; i++)
                TestGame.Frames(1);
            return State(ralratec) == state;
        }

        [Fact]
        public void IdleRalratecWalksToAFreeTileAndArrives()
        {
            RalratecActor ralratec = StartWithRalratec();
            GroundModel start = ralratec.RalratecModel.Ground;
            Assert.Equal("Idle", State(ralratec));

            Assert.True(RunUntil(ralratec, "Walk", 30 * 60));
            // A pending waypoint shows the walk follows a path; once the Ralratec arrives, none
            // remains.
            Assert.True(ralratec.GetNextWaypoint(out Vector3 _));
            Assert.True(RunUntil(ralratec, "Idle", 10 * 60));

            GroundModel arrived = ralratec.RalratecModel.Ground;
            Assert.NotEqual(start, arrived);
            Assert.False(ralratec.GetNextWaypoint(out Vector3 _));
            GameContext.Instance.ViewMapping.TryGetTileView(arrived, out GroundTile tile);
            // Arriving means being reparented to the tile's object anchor and sitting on it within
            // 0.001 units.
            Assert.Equal(tile.GetObjectAnchor(), ralratec.transform.parent);
            Assert.True((ralratec.transform.position - tile.GetObjectAnchor().position).magnitude < 0.001f);
        }

        [Fact]
        public void RalratecCheersWhenItsTreeGrows()
        {
            RalratecActor ralratec = StartWithRalratec();
            // Cleared so that only events posted by this second growth are checked.
            Fabric.EventManager.Posted.Clear();

            GrowCheeriePieTree();
            TestGame.Frames(1);

            Assert.Contains(Fabric.EventManager.Posted, e => e.EventName == "Ralratec/Cheer/CheeriePie");
            Assert.Equal("Idle", State(ralratec));
        }

        [Fact]
        public void OpeningThePanelStopsAWalkOnTheNextTile()
        {
            RalratecActor ralratec = StartWithRalratec();
            Assert.True(RunUntil(ralratec, "Walk", 30 * 60));

            ralratec.PanelMode(true);

            // PanelMode switches state at once with no frames run, and the walk ends on the tile
            // the Ralratec was on instead of its target.
            Assert.Equal("Pannel", State(ralratec));
            Assert.False(ralratec.GetNextWaypoint(out Vector3 _));
            GameContext.Instance.ViewMapping.TryGetTileView(ralratec.RalratecModel.Ground, out GroundTile stoppedOn);
            Assert.Equal(stoppedOn.GetObjectAnchor(), ralratec.transform.parent);
            TestGame.Frames(60);
            Assert.Equal("Pannel", State(ralratec));

            ralratec.PanelMode(false);
            Assert.Equal("Idle", State(ralratec));
        }

        [Fact]
        public void AStarGoesAroundOccupiedTilesAndFailsWhenTheTargetIsEnclosed()
        {
            TestGame.Start(frames: 5);
            GroundTile start = GameContext.Instance.ViewMapping.GroundTiles.Values.First();
            GroundTile middle = start.Neighbors[0];
            // Target is a neighbour of middle but not of start, so the shortest route runs through
            // middle, and occupying middle forces a detour.
            GroundTile target = middle.Neighbors.First(n => n != start && !start.Neighbors.Contains(n));
            var occupied = new HashSet<GroundModel> { middle.Ground };
            var aStar = new AStar(occupied);

            Assert.Equal(AStar.AStarState.STATE_PATH_FOUND, Search(aStar, start, target));
            List<GroundTile> path = aStar.GetTilePath();
            Assert.Equal(start, path.First());
            Assert.Equal(target, path.Last());
            Assert.DoesNotContain(middle, path);
            // GetPath holds one entry fewer than the tile path; four tiles, for example, give
            // three entries.
            Assert.Equal(path.Count - 1, aStar.GetPath().Count);

            // The same set object given to AStar is changed here, and the next search fails, so
            // AStar reads the set at each search.
            foreach (GroundTile n in target.Neighbors)
                occupied.Add(n.Ground);
            Assert.Equal(AStar.AStarState.STATE_NO_PATH, Search(aStar, start, target));
        }

        static AStar.AStarState Search(AStar aStar, GroundTile start, GroundTile target)
        {
            aStar.StartPathFinding(GameContext.Instance.WorldModel, start, target);
            AStar.AStarState state;
            // Ticks until the state leaves STATE_PATHFINDING; the loop has no cap, so it waits for
            // as long as the search runs.
            while ((state = aStar.Tick()) == AStar.AStarState.STATE_PATHFINDING) { }
            return state;
        }
    }
}

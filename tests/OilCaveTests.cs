/*
 * Builds a rectangular oil cave, with its display, collider and mesh outline on a child view, and
 * checks how it reports and changes its oil. The display passes its values to the renderer as
 * properties, and the tests read them back there. Drilling is checked against the cave's height
 * and outline, and the drain animation is stepped in tenths of a second.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Brinonor.OilHunt2.Tests
{
	public class OilCaveTests
	{
		// A 4 x 2 cave centred on (10, 5), started by the player loop: amount 50, oil level 0.5
		static OilCaveData Cave(params Vector2[] outline)
		{
			outline = outline.Length > 0 ? outline : new[] { new Vector2(-2, -1), new Vector2(2, -1), new Vector2(2, 1), new Vector2(-2, 1) };
			GameObject view = new GameObject("Cave view");
			view.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(4, 2, 0));
			view.AddComponent<OilCaveDisplay>();
			view.AddComponent<PolygonCollider2D>().points = outline;
			// The same outline drives both the collider used for hit tests and the mesh whose area
			// sets the capacity.
			view.AddComponent<PolyMesh>().keyPoints = new List<Vector2>(outline).ConvertAll(p => (Vector3)p);

			GameObject cave = new GameObject("Cave");
			cave.transform.position = new Vector3(10, 5, 0);
			view.transform.SetParent(cave.transform, false);
			OilCaveData data = cave.AddComponent<OilCaveData>();
			// A zero-length step runs the components' start-up without moving time.
			Engine.Step(0);
			return data;
		}

		static Vector4 CaveData(OilCaveData cave, out float edgeSmooth)
		{
			var block = new MaterialPropertyBlock();
			cave.View.GetComponent<MeshRenderer>().GetPropertyBlock(block);
			edgeSmooth = block.GetFloat("_EdgeSmooth");
			return block.GetVector("_CaveData");
		}

		[Fact]
		public void DisplayShowsTheOilLevel()
		{
			OilCaveData cave = Cave();
			float edgeSmooth;

			Vector4 data = CaveData(cave, out edgeSmooth);
			// The w value carries the oil level of 0.5; the z and edge values are checked as fixed
			// numbers.
			Assert.Equal(.5f, data.w, 3);
			Assert.Equal(.45f, data.z, 3);
			Assert.Equal(.025f, edgeSmooth, 3);
			Assert.Equal(3, cave.View.GetComponent<MeshRenderer>().sortingLayerID);

			cave.SetOilAmountLevel(30, .3f, true);
			Assert.Equal(.3f, CaveData(cave, out edgeSmooth).w, 3);
		}

		[Fact]
		public void CapacityComesFromTheOutlineAreaWhateverItsWinding()
		{
			OilCaveData cave = Cave(new Vector2(-2, 1), new Vector2(2, 1), new Vector2(2, -1), new Vector2(-2, -1));

			cave.CalculateCaveAreaAmount();
			// The 4 x 2 outline has area 8, and 10 per unit gives 80 even though these points run
			// clockwise.
			Assert.Equal(80, cave.CaveAreaAmount, 3);

			// The method is non-public, so it is called by reflection; at level 0.5 it sets the
			// amount to half of 80.
			typeof(OilCaveData).GetMethod("SetAmountByCaveArea", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cave, null);
			Assert.Equal(40, cave.Amount);
		}

		[Fact]
		public void DrillBelowTheOilTakesTheShareAboveIt()
		{
			OilCaveData cave = Cave();
			float level, oil;
			bool bonus;

			// The cave spans y 4..6, so a drill at 4.5 sits a quarter of the way up. The oil
			// between 0.25 and 0.5 is half of the 50, so 25 is taken and the level drops to the
			// drill point.
			Assert.True(cave.ExtractOil(new Vector3(10, 4.5f, 0), Vector3.zero, out level, out bonus, out oil));
			Assert.Equal(25, oil, 3);
			Assert.Equal(.25f, cave.OilLevel, 3);
			Assert.Equal(25, cave.Amount, 3);
		}

		[Fact]
		public void DrillAboveTheOilOrOutsideTakesNothing()
		{
			OilCaveData cave = Cave();
			float level, oil;
			bool bonus;

			// At 5.5, three quarters up and above the oil, nothing is taken, but the cave is
			// marked used and the drill level comes back as 0.75.
			Assert.False(cave.ExtractOil(new Vector3(10, 5.5f, 0), Vector3.zero, out level, out bonus, out oil));
			Assert.True(cave.IsUsed);
			Assert.Equal(.75f, level, 3);
			// x 12.5 lies past the right edge at 12 even with the 0.2 size added, so nothing is
			// taken and the amount stays 50.
			Assert.False(cave.ExtractOil(new Vector3(12.5f, 4.5f, 0), new Vector3(.2f, .2f, 0), out level, out bonus, out oil));
			Assert.Equal(0, oil);
			Assert.Equal(50, cave.Amount);

			// At 12.1 the point alone is outside, but the 0.2 size reaches back inside.
			Assert.True(cave.PositionInCave(new Vector3(12.1f, 4.5f, 0), new Vector3(.2f, .2f, 0)));
			Assert.False(cave.PositionInCave(new Vector3(12.1f, 4.5f, 0), Vector3.zero));
		}

		[Fact]
		public void DrainEasesTheLevelWithAWaveThatSettles()
		{
			OilCaveData cave = Cave();
			OilCaveDisplay view = cave.View;
			float edgeSmooth;

			view.AnimateOilLevel(new Vector3(10, 5, 0), .1f, 1, GameSettings.Instance.caves);
			for(int frame = 0; frame < 5; frame++)
			{
				Engine.Step(.1f);
			}
			Assert.True(view.IsAnimating);
			// Halfway through, the level is 0.42, not the linear 0.3, so the drain is eased; the
			// wave value y is above zero.
			Assert.Equal(.42f, view.OilLevel, 2);
			Assert.True(CaveData(cave, out edgeSmooth).y > 0);

			for(int frame = 0; frame < 6; frame++)
			{
				Engine.Step(.1f);
			}
			Assert.False(view.IsAnimating);
			// After 1.1 seconds the animation has ended at the target 0.1, but the wave is still
			// settling until later.
			Assert.Equal(.1f, view.OilLevel, 3);

			for(int frame = 0; frame < 7; frame++)
			{
				Engine.Step(.1f);
			}
			Assert.Equal(0, CaveData(cave, out edgeSmooth).y, 3);
		}
	}
}

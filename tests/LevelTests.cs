/*
 * Checks how level layers build their block lists, place blocks edge to edge, show or hide them
 * against the camera cutoffs, and move when panned or auto-panned. Helpers make blank-box blocks,
 * a camera whose position sets the static cutoffs, and a layer filled with blocks of given widths.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Brinonor.OilHunt2.Tests
{
	public class LevelTests
	{
		// A block with a blank box of art, its pivot pivotOffset left of the box's centre
		static LevelBlock Block(float width, float pivotOffset = 0)
		{
			GameObject block = new GameObject("Block");
			block.AddComponent<MeshRenderer>().localBounds = new Bounds(new Vector3(pivotOffset, 0, 0), new Vector3(width, 1, 0));
			return block.AddComponent<LevelBlock>();
		}

		// The view is 17.78 wide; with the settings' padding the cutoffs lie 11.78 left and 9.78 right of x
		static Camera Cam(float x)
		{
			GameObject cam = new GameObject("Camera");
			cam.transform.position = new Vector3(x, 0, -10);
			Camera camera = cam.AddComponent<Camera>();
			// The panners' state is static, so it is reset before the cutoffs are worked out for
			// this camera.
			LevelPanner.ResetPanners();
			LevelPanner.CalculateCutoff(camera, 10);
			return camera;
		}

		static LevelPanner Panner(float x, float ratio, bool autoPan, params float[] widths)
		{
			LevelPanner panner = new GameObject("Layer").AddComponent<LevelPanner>();
			panner.transform.position = new Vector3(x, 0, 0);
			// AutoPanSpeed -2 moves the layer 2 units left per second once auto-pan starts.
			panner.LoadLayerSettings(new LevelData.BlockLayer { RatioOverride = ratio, DoAutoPan = autoPan, AutoPanSpeed = -2 });
			foreach(float width in widths)
			{
				panner.AddBlock(Block(width));
			}
			return panner;
		}

		[Fact]
		public void BlockListFollowsTheLayerFlags()
		{
			LevelBlock a = Block(1), b = Block(1), c = Block(1);
			var layer = new LevelData.BlockLayer { Blocks = new List<LevelBlock> { a, b, c }, BlockSize = 7 };
			Assert.Equal(new[] { a, b, c }, layer.GetBlocks());

			layer.LoopBlocks = true;
			layer.Randomize = true;
			// With LoopBlocks on, the three blocks repeat in order up to BlockSize 7, even with
			// Randomize set; without it, seven picks come from the list.
			Assert.Equal(new[] { a, b, c, a, b, c, a }, layer.GetBlocks());

			layer.LoopBlocks = false;
			List<LevelBlock> picked = layer.GetBlocks();
			Assert.Equal(7, picked.Count);
			Assert.All(picked, block => Assert.Contains(block, layer.Blocks));
		}

		[Fact]
		public void BlocksLineUpEdgeToEdgeWhateverTheirPivot()
		{
			Cam(0);
			LevelPanner panner = Panner(-8, 1, false);
			LevelBlock[] blocks = { Block(4), Block(6, 1), Block(10, -2), Block(4), Block(4) };

			float edge = -8;
			foreach(var block in blocks)
			{
				panner.AddBlock(block);
				// With the right cutoff at 9.78, the blocks cover -8..-4, -4..2, 2..12 and 12..16:
				// the third starts inside the view and stays active, while the fourth starts past
				// the cutoff and is hidden.
				Assert.Equal(edge, block.GetBounds(false).min.x, 3);
				edge = block.GetBounds(false).max.x;
			}

			Assert.Same(blocks[4], panner.LastBlock);
			Assert.True(blocks[2].gameObject.activeSelf);
			Assert.False(blocks[3].gameObject.activeSelf);
		}

		[Fact]
		public void PanMovesTheCameraAndEachLayerWithinItsLimits()
		{
			Camera cam = Cam(10);
			LevelPanner.Limits = new Vector2(0, 100);
			LevelPanner main = Panner(0, 1, false, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10);
			main.IsMain = true;
			LevelPanner far = Panner(0, .5f, false, 20, 20, 20);
			Engine.Step(0);
			far.CalculatePanLimit(17.78f);
			LevelBlock[] mainBlocks = main.BlockQueue.ToArray();
			LevelBlock farFirst = far.FirstBlock;

			// PanAll(-30) moves the camera from 10 to 40 and the half-ratio layer 15. The cutoffs
			// at 28.22 and 49.78 hide block 0 (0..10), keep block 2 (20..30) and make block 4
			// (40..50) the last visible one.
			LevelPanner.PanAll(-30, cam);
			Assert.Equal(40, cam.transform.position.x, 3);
			Assert.Equal(15, farFirst.GetBounds(false).min.x, 3);
			Assert.False(mainBlocks[0].gameObject.activeSelf);
			Assert.True(mainBlocks[2].gameObject.activeSelf);
			Assert.Same(mainBlocks[4], main.LastVisible);
			Assert.False(main.IsPannerEnd);

			LevelPanner.PanAll(-100, cam);
			// Half the view width is 8.89, so the camera stops at 100 - 8.89 and the main layer
			// reports its end.
			Assert.Equal(91.11f, cam.transform.position.x, 2);
			Assert.Equal(41.11f, farFirst.GetBounds(false).min.x, 2);
			Assert.True(main.IsPannerEnd);

			LevelPanner.PanAll(200, cam);
			// Panning back stops at 0 + 8.89, the far layer returns to 0 and block 0 is shown
			// again.
			Assert.Equal(8.89f, cam.transform.position.x, 2);
			Assert.Equal(0, farFirst.GetBounds(false).min.x, 3);
			Assert.True(mainBlocks[0].gameObject.activeSelf);
			Assert.Same(main, LevelPanner.MainPanner);
		}

		[Fact]
		public void AutoPanRequeuesBlocksThatLeaveOnTheLeft()
		{
			Cam(0);
			LevelPanner panner = Panner(-12, 1, true, 10, 10, 10, 10);
			LevelBlock first = panner.FirstBlock, last = panner.LastBlock;
			panner.StartAutoPan();

			Engine.Step(1);
			// Blocks span -12..28; after one second the first block has moved from -12 to -14.
			Assert.Equal(-14, first.GetBounds(false).min.x, 3);

			for(int frame = 0; frame < 5; frame++)
			{
				Engine.Step(1);
			}
			// After six seconds the first block ends at -14, left of the cutoff at -11.78, so it
			// has been moved behind the last block, starting at its right edge.
			Assert.Same(first, panner.LastBlock);
			Assert.NotSame(first, panner.FirstBlock);
			Assert.Equal(last.GetBounds(false).max.x, first.GetBounds(false).min.x, 3);
			// The engine state is static, so the panner is destroyed and its auto-pan stops
			// running in later tests.
			Object.Destroy(panner.gameObject);
		}
	}
}

/*
 * The scene table's mini game prefabs for the PC scenes' dialog container: each game dialog as its
 * prefab would hold it (inactive, a prefab is not live), with the values the code reads and the
 * fields that point at one object; everything else is left to the blank scene content.
 */
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.MiniGames.Dinosaur;
using Branovia.BitcoinDealer.App.MiniGames.JumpTheDot;
using Branovia.BitcoinDealer.App.MiniGames.TicTacToe;
using UnityEngine;
using UnityEngine.UI;

namespace BitcoinDealer.Example
{
    public static partial class SceneTable
    {
        private static void MiniGamePrefabs(GameObject scene)
        {
            var container = scene.GetComponent<BitcoinDialogContainer>();
            Set(container, "_gameDinosaurDialog", DinosaurPrefab());
            Set(container, "_gameDotDialog", DotPrefab());
            Set(container, "_gameTicTacToeDialog", TicTacToePrefab());
        }

        private static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static Sprite SizedSprite(string name, float width, float height)
        {
            return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)) };
        }

        /// <summary>Play width 16 in the units of the floor (-2.19) and the barriers' start (7.7).</summary>
        private static GameObject DinosaurPrefab()
        {
            var go = Prefab("DinosaurGame");
            ((RectTransform) go.transform).sizeDelta = new Vector2(16, 9);
            var game = go.AddComponent<DinosaurGameController>();
            var barrier = Child(go, "Barrier");
            barrier.AddComponent<Barrier>();
            barrier.SetActive(false);
            Set(game, "_barrierSample", barrier);
            Set(game, "_barrierSprites", new[] { SizedSprite("cactus", 0.5f, 0.8f), SizedSprite("stone", 1f, 0.6f) });
            Set(game, "_dinosaurChar", Set(Child(go, "Dinosaur").AddComponent<DinosaurChar>(), "_collideRect", new Rect(-4, 0, 1.2f, 1.5f)));
            Set(game, "_dinosaurRoad", Road(go, "Road", 1f));
            Set(game, "_dinosaurBack", Road(go, "Back", 0.3f));
            return go;
        }

        private static DinosaurBack Road(GameObject game, string name, float speedMultiplier)
        {
            var road = Child(game, name).AddComponent<DinosaurBack>();
            var tiles = new GameObject[2];
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i] = Child(road.gameObject, name + i);
                tiles[i].AddComponent<Image>().sprite = SizedSprite(name, 16f, 1f);
            }
            Set(road, "_roadObjects", tiles);
            return Set(road, "_speedMultiplier", speedMultiplier);
        }

        /// <summary>Five floor items one unit wide (their sprites' width too) centred on x=0.</summary>
        private static GameObject DotPrefab()
        {
            var go = Prefab("DotGame");
            var game = go.AddComponent<DotGameController>();
            var dot = Child(go, "Dot");
            dot.transform.localPosition = new Vector3(0, 1, 0);
            Set(game, "_dot", Set(dot.AddComponent<Dot>(), "_sprites", Sprites(typeof(DotColor))));
            var line = Child(go, "FloorLine").AddComponent<FloorLine>();
            line.transform.localPosition = new Vector3(0, -2.3f, 0);
            var colors = new[] { DotColor.ColorOrange, DotColor.ColorBlueGreen, DotColor.ColorGreen, DotColor.ColorOrange, DotColor.ColorBlueGreen };
            for (int i = 0; i < colors.Length; i++)
            {
                var item = Child(line.gameObject, "FloorLineItem" + i);
                item.transform.localPosition = new Vector3(i - 2, 0, 0);
                ((RectTransform) item.transform).sizeDelta = new Vector2(1, 0.3f);
                Set(Set(item.AddComponent<FloorLineItem>(), "_color", colors[i]), "_sprites", Sprites(typeof(DotColor)));
            }
            Set(game, "_floorLine", line);
            Set(game, "_floorLineTouch", Set(Child(go, "FloorLineTouch").AddComponent<FloorLineTouch>(), "_floorLine", line));
            return go;
        }

        private static GameObject TicTacToePrefab()
        {
            var go = Prefab("TicTacToeGame");
            go.AddComponent<TicTacToeGame>();
            for (int i = 0; i < 9; i++)
            {
                var cell = Child(go, "Cell" + i);
                cell.transform.localPosition = new Vector3((i % 3 - 1) * 200, (1 - i / 3) * 200, 0);
                Set(Set(cell.AddComponent<SignView>(), "_position", i), "_signSprites", Sprites(typeof(Sign)));
            }
            return go;
        }
    }
}

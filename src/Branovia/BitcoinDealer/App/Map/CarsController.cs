/*
 * Moves the serialized cars endlessly across the map on four lanes, one coroutine per car. Each
 * pass picks a random lane, and that lane also fixes the direction. If the lane entrance is
 * occupied, the car waits briefly and retries with a new random lane. Otherwise it picks a
 * duration that stays above the timing of cars already on that lane and calls the car's Move. The
 * per-lane lists in _trackObjects are the only state shared between cars; the Move callback
 * removes the car and starts a new coroutine for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Branovia.BitcoinDealer.App.Map {
    public class CarsController: MonoBehaviour {
        public enum Direction {
            LeftToRight,
            RightToLeft,
        }
    
        private enum Track {
            Track0,
            Track1,
            Track2,
            Track3,
        }
    
        /// <summary>
        /// Lanes 0 and 1 run left to right and lanes 2 and 3 right to left. MoveCar only looks up
        /// the LeftToRight entry and treats every other lane as right to left.
        /// </summary>
        private static readonly ReadOnlyDictionary<Direction, IReadOnlyList<Track>> Tracks = new ReadOnlyDictionary<Direction, IReadOnlyList<Track>>(new Dictionary<Direction, IReadOnlyList<Track>> {
            {
                Direction.LeftToRight, new List<Track> {
                    Track.Track0,
                    Track.Track1,
                }
            },
            {
                Direction.RightToLeft, new List<Track> {
                    Track.Track2,
                    Track.Track3,
                }
            },
        });
    
        private readonly ReadOnlyDictionary<Track, float> TrackYs = new ReadOnlyDictionary<Track, float>(new Dictionary<Track, float> {
            {
                Track.Track0, -2.55f
            },
            {
                Track.Track1, -2.78f
            },
            {
                Track.Track2, -2.98f
            },
            {
                Track.Track3, -3.23f
            },
        });
    
        [SerializeField] private GameMovingObjectZ[] _cars;

        private readonly Dictionary<Track, List<GameMovingObjectZ>> _trackObjects = new Dictionary<Track, List<GameMovingObjectZ>>();

        private void Awake() {
            foreach (Track track in Enum.GetValues(typeof(Track)).Cast<Track>()) {
                _trackObjects[track] = new List<GameMovingObjectZ>();
            }

            foreach (GameMovingObjectZ car in _cars) {
                StartCoroutine(MoveCar(car, true));
            }
        }
    
        private IEnumerator MoveCar(GameMovingObjectZ car, bool start = false) {
            while (true) {
                Track track = GetRandomTrackNumber();
                bool left = Tracks[Direction.LeftToRight].Contains(track);
                int initX = left ? -10 : 10;
            
                if (!start) yield return new WaitForSeconds(Random.Range(0.4f, 3f));
                // An empty lane always passes, because All is true on an empty list.
                if (_trackObjects[track].All(tmpCar => Mathf.Abs(initX - tmpCar.transform.position.x) > 1.5f)) {
                    // The lower bound is 6 on an empty lane. On the first pass it is the longest
                    // duration already on the lane. Otherwise it is the largest remaining time of
                    // any car on the lane, taking Progress as the fraction travelled, plus
                    // 10/2/3.5 (about 1.43). Example: a car with Duration 10 at Progress 0.6 gives
                    // 10 × 0.4 + 1.43 = 5.43.
                    float minDuration = _trackObjects[track].Count == 0 ? 6f : (start ? _trackObjects[track].Max(tmpCar => tmpCar.Duration) : _trackObjects[track].Max(tmpCar => tmpCar.Duration * (1 - tmpCar.Progress) + 10f / 2 / 3.5f));
                    car.Duration = Random.Range(minDuration, 14f);
                    car.transform.localScale = new Vector3(left ? 1 : -1, 1, 1);

                    float y = TrackYs[track] + car.GetComponent<SpriteRenderer>().bounds.size.y / 2f;
                    // Track0 gives Z -0.1 and Track3 gives -0.4.
                    float z = -((int)track + 1) / 10f;
                
                    car.Move(new Vector3(initX, y, z), new Vector3(-initX, y, z), () => {
                        _trackObjects[track].Remove(car);
                        StartCoroutine(MoveCar(car));
                    }); 
                
                    // On the first pass the car is placed at a random point along its path. If
                    // that point is within 1.5 units of another car on the lane, it is stopped and
                    // waits, and later passes enter from the edge.
                    if (start) {
                        car.Progress = Random.Range(0, 1f);
                        if (_trackObjects[track].Any(tmpCar => Mathf.Abs(car.transform.position.x - tmpCar.transform.position.x) < 1.5f)) {
                            car.Progress = 0;
                            car.Stop();
                            yield return new WaitForSeconds(Random.Range(0.4f, 1f));
                        } else {
                            _trackObjects[track].Add(car);
                            break;
                        }
                    } else {
                        _trackObjects[track].Add(car);
                        break;
                    }
                } else {
                    yield return new WaitForSeconds(Random.Range(0.4f, 1f));
                }

                start = false;
            }
        }
    
        private Track GetRandomTrackNumber() {
            List<Track> tracks = Enum.GetValues(typeof(Track)).Cast<Track>().ToList();
            return tracks[Random.Range(0, tracks.Count)];
        }
    }
}

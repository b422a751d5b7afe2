// Stand-in for the SuperInvoke package (JacobGames): actions and sequences of actions run after a
// delay of scaled game time, on the frame loop, from a hidden runner object kept across scenes.
// Pause stops the whole clock until Resume, whatever the time scale; KillAll drops every job.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JacobGames.SuperInvoke {
    public static class SuperInvoke {
        static readonly List<Job> jobs = new List<Job>();
        static Runner runner;
        static float clock;
        static int clockFrame = -1;
        static bool paused;

        static SuperInvoke() {
            UnityStandIn.Engine.Resetting += Clear;
        }

        /// <summary>Calls the method once, after delay seconds of game time.</summary>
        public static Job Run(Action method, float delay) {
            var job = new Job(new List<Job.Step> { new Job.Step(delay, method) });
            Schedule(job);
            return job;
        }

        public static ISuperInvokeSequence CreateSequence() => new Sequence();

        /// <summary>Drops every waiting job and sequence; none of their remaining methods runs.</summary>
        public static void KillAll() {
            foreach (Job job in jobs) job.killed = true;
            jobs.Clear();
        }

        /// <summary>Stops the clock of every job until Resume; the time left on each is kept.</summary>
        public static void Pause() {
            SyncClock();
            paused = true;
        }

        public static void Resume() {
            SyncClock();
            paused = false;
        }

        internal static void Schedule(Job job) {
            if (job.steps.Count == 0) return;
            SyncClock();
            job.due = clock + job.steps[0].delay;
            jobs.Add(job);
            if (runner == null) {
                var go = new GameObject("SuperInvoke");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
        }

        // The clock moves once a frame, by the frame's scaled time, unless paused; every job made
        // during a frame counts its delay from the same reading.
        static void SyncClock() {
            if (clockFrame == Time.frameCount) return;
            clockFrame = Time.frameCount;
            if (!paused) clock += Time.deltaTime;
        }

        internal static void Tick() {
            SyncClock();
            foreach (Job job in jobs.ToArray()) {
                if (paused) return;
                if (job.killed) continue;
                if (job.hasOwner && job.owner == null) {
                    job.killed = true;
                    jobs.Remove(job);
                    continue;
                }
                while (!job.killed && !paused && job.next < job.steps.Count && clock >= job.due) {
                    Job.Step step = job.steps[job.next++];
                    if (job.next < job.steps.Count) job.due += job.steps[job.next].delay;
                    else {
                        job.killed = true;
                        jobs.Remove(job);
                    }
                    if (step.method == null) continue;
                    try {
                        step.method();
                    } catch (Exception e) {
                        Debug.LogException(e);
                    }
                }
            }
        }

        static void Clear() {
            jobs.Clear();
            runner = null;
            clock = 0;
            clockFrame = -1;
            paused = false;
        }

        sealed class Runner : MonoBehaviour {
            void Update() => Tick();
        }
    }

    /// <summary>A waiting call or sequence, as Run returns it.</summary>
    public class Job {
        internal readonly struct Step {
            public readonly float delay;
            public readonly Action method;
            public Step(float delay, Action method) { this.delay = delay; this.method = method; }
        }

        internal readonly List<Step> steps;
        internal int next;
        internal float due;
        internal bool killed;
        internal bool hasOwner;
        internal GameObject owner;

        internal Job(List<Step> steps) => this.steps = steps;

        /// <summary>Drops the job if the object is destroyed before the job has run.</summary>
        public Job KillOnDetroy(GameObject gameObject) {
            hasOwner = true;
            owner = gameObject;
            return this;
        }
    }

    public interface ISuperInvokeSequence {
        /// <summary>Adds a method that runs delay seconds after the step before it.</summary>
        void AddMethod(Action method, float delay);
        /// <summary>Adds a wait before the next step.</summary>
        void AddDelay(float delay);
        /// <summary>Starts the steps added so far.</summary>
        void Run();
    }

    sealed class Sequence : ISuperInvokeSequence {
        readonly List<Job.Step> steps = new List<Job.Step>();

        public void AddMethod(Action method, float delay) => steps.Add(new Job.Step(delay, method));
        public void AddDelay(float delay) => steps.Add(new Job.Step(delay, null));
        public void Run() => SuperInvoke.Schedule(new Job(new List<Job.Step>(steps)));
    }
}

/*
 * Keeps a registry of edges keyed by AreaDirection, each carrying a declare action, and holds at
 * most one of them in the declared state. Add declares a new edge only when none is declared yet.
 * Remove calls the supplied undeclare action when the removed edge was the declared one, then
 * declares another remaining edge if there is one. EdgeCommon is a lazily created singleton, and
 * EdgeKvm is its per-edge record.
 */
using MultiControlApp.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiControlApp.Input.Cursor
{    
    /// <summary>
    /// Pairs an edge's declare action with a flag that EdgeCommon sets once it has called that
    /// action.
    /// </summary>
    public class EdgeKvm
    {
        public bool declared;
        public Action DeclareKvmMethod;

        public EdgeKvm(Action declareKvmMethod)
        {
            declared = false;
            DeclareKvmMethod = declareKvmMethod;
        }
    }

    public class EdgeCommon
    {
        private static EdgeCommon _instance = null;
        /// <summary>
        /// Mirrors whether any stored EdgeKvm has declared set; Add and Remove update the two
        /// together.
        /// </summary>
        private bool anyEdgeDeclared = false;

        private Dictionary<AreaDirection, EdgeKvm> edges = new Dictionary<AreaDirection, EdgeKvm>();
        public static EdgeCommon Instance
        {
            get
            {
                if (_instance == null) _instance = new EdgeCommon();
                return _instance;
            }
        }
        private EdgeCommon () { }
        public void Add(AreaDirection direction, Action declare)
        {
            // A direction already present is ignored, so its stored action is not replaced and the
            // new one is never called.
            if (edges.ContainsKey(direction)) return;
            if (declare == null) throw new ArgumentNullException("EdgeKvm need declare method as param");
            EdgeKvm edgeKvm = new EdgeKvm(declare);
            if (!anyEdgeDeclared)
            {
                // Declared at once only when no other edge is declared; otherwise it waits until
                // the declared edge is removed.
                edgeKvm.DeclareKvmMethod();
                edgeKvm.declared = anyEdgeDeclared = true;
            }
            edges.Add(direction, edgeKvm);
        }
        public void Remove(AreaDirection direction, Action undeclareKvmMethod)
        {
            if (undeclareKvmMethod == null) throw new ArgumentNullException("need undeclare method as param");

            // The direction must be registered, because the indexer throws KeyNotFoundException
            // before anything changes.
            if (edges[direction].declared)
            {
                undeclareKvmMethod();
                anyEdgeDeclared = false;
            }
            edges.Remove(direction);

            if (edges.Count <= 0)
            {
                anyEdgeDeclared = false;
            }
            else
            {
                // Promotes the first remaining edge the dictionary enumerates; Dictionary does not
                // guarantee any particular enumeration order.
                if(!anyEdgeDeclared)
                    foreach (var a in edges)
                    {
                        var kvm = a.Value;
                        kvm.DeclareKvmMethod();
                        kvm.declared = anyEdgeDeclared = true;
                        break;
                    }
            }
        }
        public void Reset()
        {
            anyEdgeDeclared = false;
            // No undeclare action is called here, so any declared edge is dropped without being
            // undone.
            edges.Clear();
        }
        public void PrintStatus()
        {
            foreach (var a in edges)
            {
                var b = a.Value;
                Logger.Info($"[{a.Key}]|[{b.declared}]");
            }
        }
        public AreaDirection GetDeclareEdge()
        {
            foreach(var a in edges)
            {
                var b = a.Value;
                if (b.declared) return a.Key;
            }
            // Reached when no edge is registered or none of them is declared.
            throw new InvalidOperationException("no active edge.");
        }
        public bool IsDeclaredState()
        {
            return anyEdgeDeclared;
        }
    }
}

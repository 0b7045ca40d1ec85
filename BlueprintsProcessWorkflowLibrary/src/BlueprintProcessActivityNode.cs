/*
 * Represents one process step as a serializable graph node, filled from a BlueprintProcessActivity
 * and linked to other nodes through its Parents and Children lists. A node is blocked when any
 * parent is incomplete, or when any node named in its cross-dependencies is itself blocked; those
 * nodes are found by searching down from the top of the graph. A node is ready when it is neither
 * blocked nor complete. CopyGraph builds a separate copy of the graph reachable below a node, and
 * GetBlockingNodes collects every incomplete ancestor.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.SoftwareFactories.Blueprints
{
    [Serializable()]
    public class BlueprintProcessActivityNode
    {
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public string Details { get; set; }
        public string Tooltip { get; set; }

        public List<string> ExternalDependencyIds { get; set; }
        public List<string> CrossDependencyNames { get; set; }

        public List<BlueprintProcessActivityNode> Parents = new List<BlueprintProcessActivityNode>();
        public List<BlueprintProcessActivityNode> Children = new List<BlueprintProcessActivityNode>();
        
        public int Sequence { get; set; }
        public bool IsComplete { get; set; }

        // Set while this node's cross-dependencies are being checked.
        [NonSerialized]
        private bool checkingCrossDependencies;

        /// <summary>
        /// A null activity produces an empty node, which the workflow uses as the graph root. A
        /// null list string becomes an empty list rather than null.
        /// </summary>
        public BlueprintProcessActivityNode(BlueprintProcessActivity activity, bool isComplete)
        {
            if (activity != null)
            {
                Name = activity.Name;
                ShortDescription = activity.ShortDescription;
                Details = activity.Details;
                Tooltip = activity.Tooltip;
                Sequence = activity.Sequence;
                
                if (activity.ExternalDependencyIds != null)
                    ExternalDependencyIds = new List<string>(activity.ExternalDependencyIds.Split(';'));
                else
                    ExternalDependencyIds = new List<string>();

                if (activity.CrossDependencyNames != null)
                    CrossDependencyNames = new List<string>(activity.CrossDependencyNames.Split(';'));
                else
                    CrossDependencyNames = new List<string>();                            
            }
            else
            {
                Name = "";
                ShortDescription = "";
                Details = "";
                Tooltip = "";
                Sequence = 0;
                ExternalDependencyIds = new List<string>();
                CrossDependencyNames = new List<string>();
            }

            IsComplete = isComplete;
        }

        /// <summary>
        /// Copies the scalar values but assigns the same two dependency list objects, so the copy
        /// and the source share them. Parents and Children start empty and are filled by CopyNode.
        /// </summary>
        public BlueprintProcessActivityNode(BlueprintProcessActivityNode node)
        {
            Name = node.Name;
            ShortDescription = node.ShortDescription;
            Details = node.Details;
            Tooltip = node.Tooltip;
            ExternalDependencyIds = node.ExternalDependencyIds;
            CrossDependencyNames = node.CrossDependencyNames;
            Sequence = node.Sequence;
            IsComplete = node.IsComplete;
        }       

        public override string ToString()
        {
            return ShortDescription;
        }       
        
        public bool IsBlocked()
        {
            //Check whether any parent activity is not complete
            foreach (BlueprintProcessActivityNode parent in Parents)
            {
                if (!parent.IsComplete)
                    return true;
            }            

            //Walk up to the root so cross-dependencies can be looked up in the whole tree
            BlueprintProcessActivityNode root = this;
            // Follows only the first parent at each level until it reaches a node with no parents;
            // cross-dependency names are then searched from that node.
            while (root.Parents.Count > 0)
            {
                root = root.Parents[0];
            }

            //Check whether any cross-dependency activity is blocked                    
            // A cycle of cross names that leads back here does not block this node.
            if (checkingCrossDependencies)
                return false;
            // The flag is set before recursing and cleared on both exits. If A names B and B names
            // A, B's check re-enters A; A still fails on an incomplete parent, but otherwise it
            // sees the flag and returns false.
            checkingCrossDependencies = true;
            foreach (string name in CrossDependencyNames)
            {                
                // A cross-dependency blocks only when it is itself blocked, not when it is merely
                // incomplete.
                BlueprintProcessActivityNode node = root.FindNode(name);
                // A cross-dependency name that is not found in the graph is ignored.
                if ((node != null) && (node.IsBlocked()))
                {
                    checkingCrossDependencies = false;
                    return true;
                }
            }            
            checkingCrossDependencies = false;
            return false;
        }

        public bool IsReady()
        {
            return (!IsBlocked() && !IsComplete);
        }
        
        //Makes a deep-copy of the node tree
        public BlueprintProcessActivityNode CopyGraph()
        {
            Dictionary<string, BlueprintProcessActivityNode> nodes = new Dictionary<string, BlueprintProcessActivityNode>();
            // Keying the dictionary by Name copies a node reached through several parents only
            // once. For example, the diamond A→B, A→C, B→D, C→D yields a single D copy with two
            // parents. Only nodes below this one are copied, and nodes that share a Name collapse
            // into one copy.
            return CopyNode(this, nodes);
        }

        private BlueprintProcessActivityNode CopyNode(BlueprintProcessActivityNode node, Dictionary<string, BlueprintProcessActivityNode> nodes)
        {
            BlueprintProcessActivityNode copy = null;

            if (nodes.ContainsKey(node.Name))
            {
                copy = nodes[node.Name];                
            }
            else
            {
                copy = new BlueprintProcessActivityNode(node);
                nodes.Add(copy.Name, copy);
                foreach (BlueprintProcessActivityNode child in node.Children)
                {
                    BlueprintProcessActivityNode childCopy = CopyNode(child, nodes);
                    // Each visit adds one edge, so a child that was already copied gains this copy
                    // as an extra parent instead of being duplicated.
                    childCopy.Parents.Add(copy);
                    copy.Children.Add(childCopy);
                }
            }
            
            return copy;
        }

        public void GetBlockingNodes(List<BlueprintProcessActivityNode> blockingNodes)
        {
            // Recurses first, so more distant ancestors are added before nearer ones: for the
            // chain A→B→C with A and B incomplete, C yields [A, B]. Complete ancestors are still
            // walked, and Contains skips nodes reached by several paths. Cross-dependencies are
            // not collected.
            foreach (BlueprintProcessActivityNode parent in Parents)
            {
                parent.GetBlockingNodes(blockingNodes);                
            }

            foreach (BlueprintProcessActivityNode parent in Parents)
            {
                if ((!parent.IsComplete) && (!blockingNodes.Contains(parent)))
                {
                    blockingNodes.Add(parent);
                }
            }             
        }

        /// <summary>
        /// Depth-first search down through Children that returns the first node whose Name matches,
        /// or null if there is none.
        /// </summary>
        private BlueprintProcessActivityNode FindNode(string name)
        {
            if (Name == name)
                return this;

            foreach (BlueprintProcessActivityNode child in Children)
            {
                BlueprintProcessActivityNode node = child.FindNode(name);
                if (node != null)
                    return node;
            }

            return null;
        }        
    }
}

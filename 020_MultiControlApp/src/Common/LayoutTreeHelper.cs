/*
 * Generic tree container nested in LayoutTreeHelper. Nodes hold a value and an ordered child list,
 * and Tree holds a root and visits nodes in preorder. Lookup and removal compare values with
 * EqualityComparer<T>.Default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace MultiControlApp.Common
{
    public class LayoutTreeHelper
    {
        public class TreeNode<T> : ITreeNode<T>
        {
            /// <summary>
            /// Exposed only as a read-only view through Children, so outside code changes the
            /// children only through AddChild and RemoveChild.
            /// </summary>
            private List<ITreeNode<T>> _children;

            public string Name { get; set; }
            public T Data { get; set; }
            public IEnumerable<ITreeNode<T>> Children => _children.AsReadOnly();
            public ITreeNode<T> Parent { get; [param: AllowNull]set; }

            public TreeNode(T data)
            {
                Data = data;
                _children = new List<ITreeNode<T>>();
            }

            /// <summary>
            /// Wraps the value in a new node and appends it; equal values may be added more than
            /// once.
            /// </summary>
            public void AddChild(T data)
            {
                var childNode = new TreeNode<T>(data);
                _children.Add(childNode);
            }
            
            public void RemoveChild(T data)
            {
                // Removes every direct child whose value is equal, together with that child's
                // subtree; deeper descendants are not searched.
                _children.RemoveAll(child => EqualityComparer<T>.Default.Equals(child.Data, data));
            }

            /// <summary>
            /// Depth-first preorder: this node is tested first, then each child's subtree in order.
            /// The first match is returned, or null if there is none.
            /// </summary>
            public ITreeNode<T> FindNode(T data)
            {
                if (EqualityComparer<T>.Default.Equals(Data, data))
                {
                    return this;
                }

                foreach (var child in Children)
                {
                    ITreeNode<T> node = child.FindNode(data);
                    if (node != null)
                    {
                        return node;
                    }
                }

                return null;
            }

        }

        public class Tree<T> : ITree<T>
        {
            public ITreeNode<T> Root { get; set; }

            public Tree(T data) => Root = new TreeNode<T>(data);

            /// <summary>
            /// Preorder: the action runs on a node before its children; a null node ends that
            /// branch.
            /// </summary>
            public void Traverse(ITreeNode<T> node, Action<ITreeNode<T>> action)
            {
                if (node == null) return;
                action.Invoke(node);
                foreach (var child in node.Children)
                {
                    Traverse(child, action);
                }
            }
        }

        public interface ITreeNode<T>
        {
            T Data { get; set; }

            IEnumerable<ITreeNode<T>> Children { get; }
            
            void AddChild(T data);
            void RemoveChild(T data);
            ITreeNode<T> FindNode(T data);
        }

        public interface ITree<T>
        {
            ITreeNode<T> Root { get; set; }
        }
    }
}

/*
 * Tests of the parent and child links of OBJECTMODEL.DataContainer: Add appends a child, Remove
 * takes one out, and Insert moves a node so that it stands just before a target. AssertChain
 * checks everything that has to agree after each change: the key order, the parent of each child,
 * ChildNumber and the Before and Next links. Insert runs on a worker task with a time limit, so if
 * it loops through a broken chain the test fails instead of hanging.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using MyClassLibrary.OBJECTMODEL;

namespace Tests
{
    public class ObjectModelTests
    {
        /// <summary>
        /// A bare node whose only set value is its key.
        /// </summary>
        private static DataContainer Node(string key) => new DataContainer { OwnKey = key };

        /// <summary>
        /// Builds a parent whose children stand in argument order, and checks that each Add returns
        /// true.
        /// </summary>
        private static DataContainer Parent(string key, params string[] children)
        {
            var parent = Node(key);
            foreach (string child in children)
            {
                Assert.True(parent.Add(Node(child)));
            }
            return parent;
        }

        /// <summary>
        /// Single throws when no child, or more than one child, has the key, so the tests also
        /// depend on keys being unique.
        /// </summary>
        private static DataContainer Child(DataContainer parent, string key) => parent.Child.Single(c => c.OwnKey == key);

        /// <summary>Checks the order, the numbers 1..n and the Before/Next chain of a parent's children.</summary>
        private static void AssertChain(DataContainer parent, string order)
        {
            var children = parent.Child.ToList();
            Assert.Equal(order, string.Concat(children.Select(c => c.OwnKey)));
            for (int i = 0; i < children.Count; i++)
            {
                Assert.Same(parent, children[i].Parent);
                Assert.Equal(i + 1, children[i].ChildNumber);
                // The first child's Before and the last child's Next must be null.
                Assert.Same(i == 0 ? null : children[i - 1], children[i].Before);
                Assert.Same(i == children.Count - 1 ? null : children[i + 1], children[i].Next);
            }
        }

        /// <summary>Runs an Insert with a time limit, so that a hang fails the test.</summary>
        private static bool InsertWithin(DataContainer target, DataContainer data)
        {
            // If the timeout passes, the task keeps running in the background, but the assert
            // fails the test. Result rethrows any exception from Insert, wrapped in an
            // AggregateException.
            var task = Task.Run(() => target.Insert(data));
            Assert.True(task.Wait(TimeSpan.FromSeconds(5)), "Insert did not return");
            return task.Result;
        }

        [Fact]
        public void ChildrenAreAddedRemovedAndMoved()
        {
            var p = Parent("P", "A", "B", "C", "D");
            AssertChain(p, "ABCD");

            Assert.True(p.Remove(Child(p, "B")));
            AssertChain(p, "ACD");

            // Insert places its argument just before the node it is called on: D moves ahead of A,
            // so ABCD with B removed becomes DAC.
            Assert.True(InsertWithin(Child(p, "A"), Child(p, "D")));
            AssertChain(p, "DAC");
        }

        [Fact]
        public void AddAfterEveryChildWasRemoved()
        {
            // Removing the only child empties the chain, and Add must still work on that empty
            // chain.
            var p = Parent("P", "A");
            Assert.True(p.Remove(Child(p, "A")));
            Assert.True(p.Add(Node("B")));
            AssertChain(p, "B");
        }

        [Fact]
        public void RemovedNodeKeepsNoLinkIntoItsOldChain()
        {
            var p = Parent("P", "A", "B", "C");
            var b = Child(p, "B");
            Assert.True(p.Remove(b));
            // Remove has to clear the node's links, or a later Insert of this node would follow
            // them back into P's chain.
            Assert.Null(b.Before);
            Assert.Null(b.Next);

            var q = Parent("Q", "X", "Y");
            // B is first appended to Q, giving XYB, and is then moved before X, giving BXY, while
            // P keeps AC.
            Assert.True(q.Add(b));
            Assert.True(InsertWithin(Child(q, "X"), b));
            AssertChain(q, "BXY");
            AssertChain(p, "AC");
        }

        /// <summary>
        /// Each case moves one sibling before another in ABCD. For example, target B and moved D
        /// gives ADBC; target B and moved C gives ACBD, and so does target D with moved B.
        /// </summary>
        [Theory]
        [InlineData("B", "D", "ADBC")]
        [InlineData("A", "C", "CABD")]
        [InlineData("D", "B", "ACBD")]
        [InlineData("B", "C", "ACBD")]
        public void InsertMovesASiblingUnderTheSameParent(string target, string moved, string order)
        {
            var p = Parent("P", "A", "B", "C", "D");
            Assert.True(InsertWithin(Child(p, target), Child(p, moved)));
            AssertChain(p, order);

            // A later Insert works on the chain left behind.
            var x = Node("X");
            // X is appended and then moved before D. The expected order is the earlier result with
            // "XD" in place of "D", so ADBC becomes AXDBC.
            Assert.True(p.Add(x));
            Assert.True(InsertWithin(Child(p, "D"), x));
            AssertChain(p, order.Replace("D", "XD"));
        }

        [Fact]
        public void InsertMovesTheMiddleChildOfAnotherParent()
        {
            var p = Parent("P", "A", "B", "C");
            var q = Parent("Q", "W", "X", "Y");
            // X leaves the middle of Q's chain and goes before B in P. Q's W and Y have to be
            // joined to each other afterwards.
            Assert.True(InsertWithin(Child(p, "B"), Child(q, "X")));
            AssertChain(p, "AXBC");
            AssertChain(q, "WY");
        }

        [Fact]
        public void DisposeOfANodeWithSiblingsReturns()
        {
            var p = Parent("P", "A", "B");
            // After A is disposed, the test expects P to have no children left, and the call must
            // return at all.
            Child(p, "A").Dispose();
            Assert.Empty(p.Child);
        }
    }
}

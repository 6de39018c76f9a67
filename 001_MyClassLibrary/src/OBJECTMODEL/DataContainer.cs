using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MyClassLibrary.OBJECTMODEL {
    /// <summary>
    /// データ格納オブジェクトクラス
    /// </summary>
    public class DataContainer : IDisposable {
        // プロパティ
        public string OwnKey { get; set; } = string.Empty;
        public int ChildNumber { get; set; } = 0;
        public DataContainer Parent {
            get {
                return mParent;
            }
            set {
                mParent = value;
            }
        }
        public DataContainer Before {
            get {
                return mBefore;
            }
            set {
                mBefore = value;
            }
        }
        public DataContainer Next {
            get {
                return mNext;
            }
            set {
                mNext = value;
            }
        }
        public string DataName { get; set; } = string.Empty;
        public object DataValue { get; set; } = null;
        public ObservableCollection<DataContainer> Child {
            get {
                return mChild;
            }
            set {
                mChild = value;
            }
        }

        // フィールド
        private DataContainer mParent = null;
        private DataContainer mBefore = null;
        private DataContainer mNext = null;
        private ObservableCollection<DataContainer> mChild = null;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
		public DataContainer() {
		}


        /// <summary>
        /// 複製メソッド
        /// </summary>
        /// <returns></returns>
        public DataContainer Clone() {
            // This is a shallow copy. The copy shares this node's parent, neighbours and child
            // collection, but it isn't listed in any Child collection and no neighbour links to
            // it.
            return new DataContainer {
                mParent = this.mParent,
                OwnKey = this.OwnKey,
                ChildNumber = this.ChildNumber,
                DataName = this.DataName,
                DataValue = this.DataValue,
                mBefore = this.Before,
                mNext = this.Next,
                mChild = this.mChild
            };
        }

        /// <summary>
        /// 子コンテナを追加する
        /// </summary>
        /// <param name="data">追加対象のコンテナ</param>
        /// <returns>true(成功)/false(失敗)</returns>
        public bool Add(DataContainer data) {
            if (data == null) {
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            }

            bool retbool = false;

            data.Parent = this;

            // The first child creates the collection. Each later child is linked after the current
            // last child through Before and Next; a collection emptied by Remove has none.
            if (mChild == null) {
                mChild = new ObservableCollection<DataContainer>();
            } else if (mChild.Count > 0) {
                data.Before = Child[Child.Count - 1];
                Child[Child.Count - 1].Next = data;
            }
            int childcount = Child.Count;

            Child.Add(data);                            //コレクションに追加

            // ChildNumber is the 1-based position in Child. The method returns true when it equals
            // the old count plus one.
            data.ChildNumber = Child.Count;

            if (data.ChildNumber == childcount + 1) {
                retbool = true;
            }

            return retbool;
        }

        /// <summary>
        /// 子コンテナを除外する
        /// </summary>
        /// <param name="data">除外対象のコンテナ</param>
        /// <returns>true(成功)/false(失敗)</returns>
        public bool Remove(DataContainer data) {
            if (data == null) {
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            }

            bool retbool = false;

            // Presence is decided by OwnKey, and the listed child with that key is the one removed.
            // A node with no children removes nothing. True also requires the count to drop by
            // exactly one.
            foreach (var child in Child ?? new ObservableCollection<DataContainer>()) {
                if (child.OwnKey == data.OwnKey) {
                    retbool = true;
                    data = child;
                    break;
                }
            }

            if (retbool) {
                // The neighbours are joined around data before the removal, so the Before/Next
                // chain skips it, and data keeps no link into the chain.
                if (data.Before == null) {
                    if (data.Next != null) {
                        data.Next.Before = null;
                    }
                } else {
                    if (data.Next == null) {
                        data.Before.Next = null;
                    } else {
                        data.Before.Next = data.Next;
                        data.Next.Before = data.Before;
                    }
                }

                data.Before = null;
                data.Next = null;

                int childcount = Child.Count;

                Child.Remove(data);     //コレクションから除外

                // The remaining children are renumbered 1..Count in list order.
                for (int i = 0; i < Child.Count; i++) {
                    Child[i].ChildNumber = i + 1;
                }

                if (Child.Count != childcount - 1) {
                    retbool = false;
                }
            }

            return retbool;
        }

        /// <summary>
        /// 挿入位置の自分自身のひとつ上に挿入する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Insert(DataContainer data) {
            if (data == null) {
                throw new Exception(Properties.Resource.ERR_ARGUMENT);
            }

            // data.Parent must be set. data first leaves its current parent's list, and the method
            // returns false if data wasn't listed there.
            bool retbool = data.Parent.Child.Remove(data);

            if (!retbool) {
                return retbool;
            }

            // data also leaves its old chain: its neighbours are joined around it, and the children
            // left in its old parent's list are renumbered.
            if (data.Before != null) {
                data.Before.Next = data.Next;
            }

            if (data.Next != null) {
                data.Next.Before = data.Before;
            }

            for (int i = 0; i < data.Parent.Child.Count; i++) {
                data.Parent.Child[i].ChildNumber = i + 1;
            }

            // The links are reset, then data is placed directly before this node under this node's
            // parent, which must be non-null.
            data.Parent = null;
            data.Before = null;
            data.Next = null;

            data.Parent = Parent;

            if (Before == null) {
                data.Before = null;
                data.Next = this;
                Before = data;

                if (Next != null) {
                    Next.Before = this;
                    data.Next.Next = Next;
                }
            } else {
                data.Before = Before;
                Before.Next = data;
                data.Next = this;
                Before = data;
            }

            // This walks the Before links to the head of the chain, so next ends on the first
            // sibling.
            DataContainer root = data;
            DataContainer next = null;

            do {
                next = root;
                root = root.Before;
            } while (root != null);

            // This count is read after data was removed above, so success means the rebuilt list
            // holds exactly one more entry.
            int childcount = Parent.Child.Count;

            ObservableCollection<DataContainer> tmpcoll = new ObservableCollection<DataContainer>();
            int count = 0;

            // The Child list is rebuilt from the Next chain with 1-based numbers. The collection
            // instance is replaced, so handlers attached to the old collection see no change.
            do {
                count++;
                next.ChildNumber = count;
                tmpcoll.Add(next);
                next = next.Next;
            } while (next != null);

            Parent.Child = tmpcoll;

            if (Parent.Child.Count == childcount + 1) {
                retbool = true;
            }

            return retbool;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// 明示的Dispose()メソッド
        /// </summary>
        /// <param name="disposing">trueならマネージド＆アンマネージド、falseならアンマネージド</param>
		protected virtual void Dispose(bool disposing) {
			if (!disposedValue) {
                // Set first, so that the neighbours and the parent, which link back to this node,
                // stop here.
                disposedValue = true;

				if (disposing) {
                }

                // Disposal follows the Before, Next and Parent links as well as clearing the
                // children, so disposing one node reaches its neighbours and its parent.
                if (mBefore != null) {
                    mBefore.Dispose();
                }

                if (mChild != null) {
                    mChild.Clear();
                }

                if (mNext != null) {
                    mNext.Dispose();
                }

                if (mParent != null) {
                    mParent.Dispose();
                }
            }
        }

        /// <summary>
        /// 暗黙的Dispose()メソッド
        /// </summary>
		public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

/*
 * Singly linked list of cells with head and tail references and a running Count, exposed through
 * the generic and non-generic list interfaces. Add appends in constant time through the tail and
 * returns a handle whose Dispose unlinks exactly that cell, found by reference, so one entry can
 * be removed even when equal values appear elsewhere. Members that take an index walk from the
 * head, so their cost grows with the index. The enumerator reads the owner's head on its first
 * MoveNext and then follows next links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace Sigh
{
    public class ElementDisposableList<_T> :
        IEnumerable, IEnumerable<_T>, ICollection, ICollection<_T>, IReadOnlyCollection<_T>,
        IReadOnlyList<_T>,  IList<_T>, IList
    {
        /// <summary>
        /// Head and tail are both null when the list is empty and both set otherwise; each mutating
        /// method updates them together with Count.
        /// </summary>
        Cell _headCell = null; //要素先頭
        Cell _tailCell = null; //要素尾

        /// <summary>
        /// Kept up to date by each mutating method instead of being recounted, so reading it is
        /// constant time; Clear resets it without walking the cells.
        /// </summary>
        public int Count { get; private set; } = 0;//要素の総数

        public bool IsReadOnly => false;

        public IEnumerator<_T> GetEnumerator()
        {
            return new Enumerator(this);
        }


        //indexで指定する
        public _T this[int index]
        {
            get
            {
                if (index < 0)
                {
                    throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index was out of range");
                }

                // Walks from the head one link per step: for index 2 the loop follows two next
                // links and stops on the third cell.
                Cell targetCell = _headCell;
                for (int i = 0; i < index; i++)
                {
                    //次のセルがなければ失敗
                    if (targetCell == null)
                    {
                        throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index was out of range");
                    }
                    targetCell = targetCell.next;
                }

                // On an empty list or one past the end, the walk ends on a null cell.
                if (targetCell == null)
                {
                    throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index was out of range");
                }

                return targetCell.element;
            }
            set
            {
                if (index < 0)
                {
                    throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index  was out of range");
                }

                Cell targetCell = _headCell;
                for (int i = 0; i < index; i++)
                {
                    //次のセルがなければ失敗
                    if (targetCell == null)
                    {
                        throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index  was out of range");
                    }
                    targetCell = targetCell.next;
                }

                // Only the element is replaced; the cell stays in place, so a handle returned by
                // Add for this slot still removes it.
                if (targetCell == null)
                {
                    throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index  was out of range");
                }

                targetCell.element = value;
            }
        }


        //要素Listの末尾に要素をAddする
        public IDisposable Add(_T element)
        {
            // The old tail is kept so the new cell can be linked after it once _tailCell has moved
            // on.
            Cell beforeTailCell = _tailCell;

            //末尾を格納
            _tailCell = new Cell(element);

            //もしヘッドが空なら、末尾をヘッドにする。
            if (_headCell == null)
            {
                _headCell = _tailCell;
            }
            else
            {
                //前の末尾のポインタを次の末尾に接続する
                beforeTailCell.next = _tailCell;
            }

            Count++;

            // The handle holds the new cell itself rather than its index, so it still finds the
            // right entry after other cells are inserted or removed.
            return new DisposeableCell(_tailCell, this);
        }


        //削除する
        public bool Remove(_T element)
        {
            Cell beforeCell = null; //指定Cellの前Cell
            Cell targetCell = _headCell; // 指定するCell

            //一致するcellまで進める
            while (true)
            {
                //次のセルがなければRemove失敗
                if (targetCell == null)
                {
                    return false;
                }

                //次のcellのelementが一致すれば終了
                if (EqualityComparer<_T>.Default.Equals(targetCell.element, element))
                {
                    break;
                }

                beforeCell = targetCell;
                targetCell = targetCell.next;
            }

            // Count drops only after a match is found, so a failed Remove leaves it unchanged.
            Count--;

            //指定cellの前のcellが無ければ、親cellのnextを親cellの２つ先のcellをnextに格納
            if (beforeCell == null) _headCell = targetCell.next;
            else beforeCell.next = targetCell.next;


            //指定cellの次のcellがなければ、１つ前のcellを尾cellにする
            if (targetCell.next == null) _tailCell = beforeCell;

            return true;
        }


        public void RemoveAt(int index)
        {
            if (index < 0)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList[{index}]] index  was out of range");
            }

            // Checking against Count guarantees the walk below never steps past the last cell.
            if (index >= Count)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList.Insert] index <{index}> was out of range");
            }

            Cell beforeCell = null;
            Cell targetCell = _headCell;
            //indexの位置まで進める
            for (int i = 0; i < index; i++)
            {
                beforeCell = targetCell;
                targetCell = targetCell.next;
            }

            Count--;

            //指定cellの前のcellが無ければ、親cellのnextを親cellの２つ先のcellをnextに格納
            if (beforeCell == null) _headCell = targetCell.next;
            else beforeCell.next = targetCell.next;

            //指定cellの次のcellがなければ、１つ前のcellを尾cellにする
            if (targetCell.next == null) _tailCell = beforeCell;
        }


        //全て削除する
        public void Clear()
        {
            // Cells are dropped without being unlinked one by one; a handle from an earlier Add
            // then finds nothing in _RemoveCell and returns without touching Count.
            Count = 0;
            _headCell = null;
            _tailCell = null;
        }


        //指定indexにInsertする
        public void Insert(int index, _T element)
        {
            if (index < 0)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList.Insert] index <{index}> was out of range");
            }

            // An index equal to Count is allowed and appends: with three items and index 3 the
            // walk leaves beforeCell on the third cell and targetCell null, so the new cell
            // becomes the tail.
            if (index > Count)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList.Insert] index <{index}> was out of range");
            }

            Cell beforeCell = null;
            Cell targetCell = _headCell;
            //indexの位置まで進める
            for (int i = 0; i < index; i++)
            {
                beforeCell = targetCell;
                targetCell = targetCell.next;
            }

            // Unlike Add, no handle is returned, so this entry can be removed only by value or by
            // index.
            Cell addCell = new Cell(element);
            //指定cellの前のcellが無ければ、親cellのnextを親cellの２つ先のcellをnextに格納
            if (beforeCell == null) _headCell = addCell;
            else beforeCell.next = addCell;

            addCell.next = targetCell;

            //指定cellの次のcellがなければ、１つ前のcellを末端cellにする
            if (targetCell == null) _tailCell = addCell;

            Count++;
        }

        //指定IndexにCollection分のElementを挿入する
        public void InsertRange(int index, IEnumerable<_T> collection)
        {
            if (index < 0)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList.Insert] index <{index}> was out of range");
            }

            if (index > Count)
            {
                throw new System.IndexOutOfRangeException($"[ElementDisposableList.Insert] index <{index}> was out of range");
            }


            //空ならやめる
            if (!collection.Any()) return;


            Cell beforeCell = null;
            Cell targetCell = _headCell;
            //indexの位置まで進める
            for (int i = 0; i < index; i++)
            {
                beforeCell = targetCell;
                targetCell = targetCell.next;
            }

            //追加するセルをつなぎ合わせる
            Cell headCell = null;
            Cell tailCell = null;
            // The new elements are first chained on their own and then spliced between beforeCell
            // and targetCell in one step.
            foreach (var addElement in collection)
            {
                Cell addCell = new Cell(addElement);

                if (tailCell == null) headCell = addCell;
                else tailCell.next = addCell;

                tailCell = addCell;

                // Count grows once per element, so it is already correct when the chain is linked
                // in.
                Count++;
            }


            //前のcellが無ければ、親cellのnextを最初のcellをnextに格納
            if (beforeCell == null) _headCell = headCell;
            else beforeCell.next = headCell;

            tailCell.next = targetCell;
            //指定cellの次のcellがなければ、１つ前のcellを末端cellにする
            if (targetCell == null) _tailCell = tailCell;
        }

        /// <summary>
        /// Returns the position of the first equal element, or -1 when none matches or the list is
        /// empty.
        /// </summary>
        public int IndexOf(_T element)
        {
            Cell targetCell = _headCell;
            int index = 0;
            while (true)
            {
                if (targetCell == null)
                {
                    return -1;
                }

                // Returns the first match.
                if (EqualityComparer<_T>.Default.Equals(targetCell.element, element))
                {
                    break;
                }

                targetCell = targetCell.next;
                index++;
            }

            return index;
        }

        public bool Contains(_T element)
        {
            Cell targetCell = _headCell;
            while (true)
            {
                //次のセルがなければ見つからない
                if (targetCell == null)
                {
                    return false;
                }

                //次のcellのelementが一致すれば終了
                if (EqualityComparer<_T>.Default.Equals(targetCell.element, element))
                {
                    break;
                }

                targetCell = targetCell.next;
            }

            return true;
        }


        //各要素に行う処理
        public void ForEach(System.Action<_T> action)
        {
            // next is read only after the action returns; removing the current cell through its
            // handle only relinks its neighbours and leaves its own next link intact, so the walk
            // carries on.
            Cell targetCell = _headCell;
            while (true)
            {
                if (targetCell == null)
                    return;


                action(targetCell.element);

                targetCell = targetCell.next;
            }
        }

        //中身の文字を返す
        public override string ToString()
        {
            var allItems = string.Empty;
            Cell targetCell = _headCell;
            while (true)
            {
                if (targetCell == null)
                    break;

                // Each element is prefixed with a comma and the leading one is stripped below, so
                // items 1, 2, 3 give "1,2,3" and an empty list gives an empty string.
                allItems = allItems + "," + targetCell.element.ToString();
                targetCell = targetCell.next;
            }

            allItems = Regex.Replace(allItems, "^,", "");
            return allItems;
        }


        /// <summary>
        /// Matches by cell identity, because Cell does not override Equals, so only the exact cell
        /// a handle holds is removed even when other cells carry equal elements; it returns false
        /// if that cell was already unlinked by Remove, RemoveAt or Clear.
        /// </summary>
        bool _RemoveCell(Cell cell)
        {
            Cell beforeCell = null; // 前の要素
            Cell targetCell = _headCell; // 指定する要素

            //一致する要素まで進める
            while (true)
            {
                //次の要素がなければRemove失敗
                if (targetCell == null)
                {
                    return false;
                }

                //次の要素と一致すれば終了
                if (targetCell.Equals(cell))
                {
                    break;
                }

                beforeCell = targetCell;
                targetCell = targetCell.next;
            }

            Count--;

            //指定cellの前のcellが無ければ、親cellのnextを親cellの２つ先のcellをnextに格納
            if (beforeCell == null) _headCell = targetCell.next;
            else beforeCell.next = targetCell.next;


            //指定cellの次のcellがなければ、１つ前のcellを尾cellにする
            if (targetCell.next == null) _tailCell = beforeCell;

            return true;
        }


        //IEnumerable
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        //ICollection
        object ICollection.SyncRoot => this;

        bool ICollection.IsSynchronized => false;

        void ICollection.CopyTo(Array list, int index)
        {
            // Writes the elements into consecutive slots starting at index; Array.SetValue throws
            // if the array is too short.
            Cell targetCell = _headCell;
            int i = index;
            while (true)
            {
                if (targetCell == null)
                    return;
                list.SetValue(targetCell.element, i);
                targetCell = targetCell.next;
                i++;
            }
        }

        void ICollection<_T>.Add(_T element)
        {
            Add(element);
        }

        void ICollection<_T>.CopyTo(_T[] list, int index)
        {
            Cell targetCell = _headCell;
            int i = index;
            while (true)
            {
                if (targetCell == null)
                    return;
                list.SetValue(targetCell.element, i);
                targetCell = targetCell.next;
                i++;
            }
        }


        //IList
        int IList.Add(object value) { Add((_T)value); return Count - 1; }

        bool IList.Contains(object value) { return Contains((_T)value); }

        int IList.IndexOf(object value) { return IndexOf((_T)value); }

        void IList.Insert(int index, object value) { Insert(index, (_T)value); }

        /// <summary>
        /// The bool result is dropped, so removing an absent value does nothing and reports
        /// nothing.
        /// </summary>
        void IList.Remove(object value) { Remove((_T)value); }

        bool IList.IsFixedSize => false;

        object IList.this[int index] { get { return this[index]; } set { this[index] = (_T)value; } }


        //Enumeratorクラス
        public class Enumerator : IEnumerator<_T>
        {
            /// <summary>
            /// _currentCell null means enumeration has not started, and _isEnded keeps a later
            /// MoveNext from restarting at the head once the end was reached.
            /// </summary>
            ElementDisposableList<_T> _ownerList; //親リスト
            Cell _currentCell;
            bool _isEnded;

            object IEnumerator.Current => _currentCell.element;

            public _T Current => _currentCell.element;


            //-- Constructor -------------------------------
            public Enumerator(ElementDisposableList<_T> _owner) { _ownerList = _owner; }

            //-- Methods -----------------------------------
            public bool MoveNext()
            {
                if (_isEnded) return false;

                //CurrentCellがなかったら、先頭Cellから始める
                if (_currentCell == null) _currentCell = _ownerList._headCell;
                else _currentCell = _currentCell.next; //次のCellを受け取る

                //次のCellがなければ終わり
                _isEnded = _currentCell == null;
                if (_isEnded) return false;

                //次へ
                return true;
            }

            //最初から数え直し
            public void Reset() { _currentCell = null; _isEnded = false; }

            //メモリ解放の時呼ばれる
            public void Dispose() { this.Reset(); }
        }


        //メンバーの中身を入れるclass
        public class Cell
        {
            //-- Constructor -------------------------------
            public Cell(_T item) { element = item; }

            //-- Property ----------------------------------
            public _T element { get; set; }
            /// <summary>
            /// A null next marks the last cell.
            /// </summary>
            public Cell next { get; set; }
        }


        //RemoveするDispose
        public class DisposeableCell : System.IDisposable
        {
            private ElementDisposableList<_T> _belongList = null;
            private Cell _cell = null;
            public bool isDisposed { get; private set; }


            //-- Constructor -------------------------------
            public DisposeableCell(Cell cell, ElementDisposableList<_T> belongList)
            {
                _belongList = belongList;
                _cell = cell;
            }

            //-- Methods -----------------------------------
            public void Dispose()
            {
                // A second Dispose returns here, so the list is searched at most once per handle.
                if (this.isDisposed == true) return;
                isDisposed = true;

                if (_belongList == null) return;

                // Because removal is by cell reference, an entry already removed by value, by
                // index or by Clear is not found here and the list stays unchanged.
                _belongList._RemoveCell(_cell);
            }
        }
    }
}

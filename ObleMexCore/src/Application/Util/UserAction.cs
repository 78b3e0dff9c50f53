/*
 * Gives undo and redo over one value by the memento pattern. UserAction holds the current State,
 * UserActionMemento captures one value of it, and UserActionCaretaker keeps undo and redo stacks
 * of those captures. Callers set State on the UserAction, then call SaveState on the caretaker.
 * Undo and Redo write an earlier or a later capture back into State.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Application.Util
{
    public class UserActionMemento<T> : IMemento<T> where T : IEquatable<T>
    {
        public T State { get; }

        public UserActionMemento(T state)
        {
            // For a reference type T this keeps the same object, so changing that object later
            // also changes the saved state.
            State = state;
        }
    }

    /// <summary>
    /// 사용자 작업 인스턴스
    /// </summary>
    public class UserAction<T> where T : IEquatable<T>
    {
        public T State { get; set; }

        #region Public Methods

        // 상태저장
        public IMemento<T> CreateState()
        {
            return new UserActionMemento<T>(State);
        }

        // 상태 복원
        public void RestoreState(IMemento<T> memento)
        {
            State = memento.State;
        }

        #endregion
    }

    /// <summary>
    /// 사용자 작업 상태 저장 및 취소(undo),재수행(redo)을 위한 Manager class
    /// </summary>
    public class UserActionCaretaker<T> where T : IEquatable<T>
    {
        private const int DefaultCapacity = 10;
        private readonly Stack<IMemento<T>> _redoStack;

        private readonly Stack<IMemento<T>> _undoStack;
        private readonly UserAction<T> _originator;
        private readonly int _capacity;
        private readonly bool _allowsConsecutiveDuplicates;

        /// <summary>
        /// Returns the newest saved capture, or default(T) when nothing has been saved.
        /// </summary>
        public T LastState
        {
            get
            {
                if (_undoStack.Count > 0)
                {
                    return _undoStack.Peek().State;
                }

                return default;
            }
        }

        #region Ctor

        public UserActionCaretaker(UserAction<T> originator) : this(originator, false)
        {
        }

        public UserActionCaretaker(UserAction<T> originator, bool allowsConsecutiveDuplicates) : this(originator, DefaultCapacity, allowsConsecutiveDuplicates)
        {
        }

        public UserActionCaretaker(UserAction<T> originator, int capacity, bool allowsConsecutiveDuplicates)
        {
            _undoStack = new Stack<IMemento<T>>(capacity);
            _redoStack = new Stack<IMemento<T>>(capacity);
            _originator = originator;
            _capacity = capacity;
            _allowsConsecutiveDuplicates = allowsConsecutiveDuplicates;
        }
        #endregion

        #region Public Methods

        // 상태 저장
        public void SaveState()
        {
            // With duplicates off, a save whose value equals the top capture is skipped. Equality
            // uses the default comparer, which calls IEquatable<T>.Equals.
            if (_allowsConsecutiveDuplicates == false && _undoStack.Count > 0)
            {
                // A null State is compared safely through the default equality comparer.
                if (EqualityComparer<T>.Default.Equals(_undoStack.Peek().State, _originator.State))
                {
                    return;
                }
            }

            // With the default capacity of 10, the eleventh save that is not skipped finds a count
            // of 10 and trims before it pushes.
            if (_undoStack.Count >= _capacity)
            {
                _undoStack.RemoveFirst();
            }
            _undoStack.Push(_originator.CreateState());
            // A new save drops the redo history, because it branches away from the states that
            // were undone.
            _redoStack.Clear();
        }

        // 작업 취소
        public bool Undo()
        {
            // The top capture is the current state, so undo needs one earlier entry. For example,
            // after saving A, B and C, Undo restores B, then A, and a third Undo returns false
            // with only A left.
            if (_undoStack.Count < 2) return false;
            IMemento<T> memento = _undoStack.Pop();
            _redoStack.Push(memento);
            _originator.RestoreState(_undoStack.Peek());

            return true;
        }

        // 취소한 작업 재수행
        public bool Redo()
        {
            // After two undos from C, the redo stack holds C under B. Redo restores B first, and
            // then C.
            if (_redoStack.Count == 0) return false;
            IMemento<T> memento = _redoStack.Pop();
            _undoStack.Push(memento);
            _originator.RestoreState(memento);

            return true;
        }
        #endregion
    }
}

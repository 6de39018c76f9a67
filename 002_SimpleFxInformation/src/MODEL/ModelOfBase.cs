/*
 * Serves as a base for model classes that report property changes and validation errors to bound
 * views. Derived classes raise change notifications through OnPropertyChanged or
 * RaisePropertyChanged. They record validation messages with AddError and ResetError, which keep a
 * set of messages per property and raise ErrorsChanged only when that set actually changes.
 * HasErrors and both GetErrors paths read the same dictionary, so a property counts as in error
 * until ResetError removes its entry. Dispose only marks the instance as disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections;

namespace SimpleFxInformation.MODEL
{
    class ModelOfBase : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {
        #region イベントハンドラ

        #region プロパティ変更通知 Interface Implement
        /// <summary>
        /// プロパティ変更通知に使用するイベントハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ変更通知を伝達
        /// </summary>
        /// <param name="info">プロパティ名</param>
        private void NotifyPropertyChanged(String info)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// プロパティ変更通知処理
        /// </summary>
        /// <param name="name">コールプロパティ名</param>
        protected void OnPropertyChanged(String name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// プロパティ変更通知処理
        /// </summary>
        /// <param name="name">コールプロパティ名</param>
        protected void RaisePropertyChanged(String name)
        {
            // A null name is dropped here without raising anything, whereas OnPropertyChanged
            // passes a null name straight to listeners.
            if (name != null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        #region BindingErrorInfo
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// True as long as any property still has an entry in the dictionary; entries disappear
        /// only through ResetError, which removes all of a property's messages at once.
        /// </summary>
        public bool HasErrors => this.mCurrentErrors.Any();
        /// <summary>
        /// 違反発生時 RaiseErrorsChanged イベントを送信
        /// </summary>
        /// <param name="propertyName">エラー発生プロパティ名</param>
        protected virtual void RaiseErrorsChanged([CallerMemberName] String propertyName = "")
        {
            if (this.ErrorsChanged != null)
            {
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// INotifyDataErrorInfo エラー情報参照処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>エラー情報</returns>
        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                return null;
            }
            else if (this.mCurrentErrors.ContainsKey(propertyName))
            {
                return this.mCurrentErrors[propertyName];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// エラー情報登録処理
        /// </summary>
        /// <param name="PropertyName">エラー発生プロパティ名</param>
        /// <param name="ErrorText">エラー情報</param>
        /// <returns>追加成功/失敗</returns>
        protected bool AddError(String PropertyName, String ErrorText)
        {
            if (String.IsNullOrEmpty(PropertyName))
            {
                throw new ArgumentException(nameof(PropertyName));
            }

            if (String.IsNullOrEmpty(ErrorText))
            {
                throw new ArgumentException(nameof(ErrorText));
            }

            // The set is created on the first error for a property. Because it is a HashSet,
            // repeating the same text is rejected: AddError("Rate","x") called twice returns true
            // and raises ErrorsChanged, then returns false and raises nothing.
            if (this.mCurrentErrors.ContainsKey(PropertyName) == false)
            {
                this.mCurrentErrors[PropertyName] = new HashSet<String>();
            }

            var Result = this.mCurrentErrors[PropertyName].Add(ErrorText);

            if (Result)
            {
                this.RaiseErrorsChanged(PropertyName);
            }

            return Result;
        }
        /// <summary>
        /// エラー情報リセット処理
        /// </summary>
        /// <param name="PropertyName">エラーリセット対象プロパティ名</param>
        /// <returns>リセット成功/失敗</returns>
        protected bool ResetError(String PropertyName)
        {
            if (String.IsNullOrEmpty(PropertyName))
            {
                throw new ArgumentException(nameof(PropertyName));
            }

            // Drops every message for the property in one step; if the property had no entry, this
            // returns false and no event is raised.
            var Result = this.mCurrentErrors.Remove(PropertyName);

            if (Result)
            {
                this.RaiseErrorsChanged(PropertyName);
            }

            return Result;
        }
        /// <summary>
        /// INotifyDataErrorInfo エラー情報参照処理
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>エラー情報</returns>
        public IEnumerable GetErrors(String propertyName)
        {
            return GetErrorsG(propertyName);
        }
        public IEnumerable<String> GetErrorsG(String propertyName)
        {
            if (String.IsNullOrEmpty(propertyName))
            {
                // An empty name means all properties: every set is flattened into one new
                // read-only list, so later AddError or ResetError calls do not change what the
                // caller already holds.
                return this.mCurrentErrors
                    .Values
                    .SelectMany(p => p)
                    .ToList()
                    .AsReadOnly();
            }
            else if (this.mCurrentErrors.ContainsKey(propertyName))
            {
                return this.mCurrentErrors[propertyName]
                    .ToList()
                    .AsReadOnly();
            }
            else
            {
                return Enumerable.Empty<String>();
            }
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;
        #region エラー情報保管先実体
        private readonly Dictionary<String, HashSet<String>> mCurrentErrors = new Dictionary<String, HashSet<String>>();

        #endregion
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set on the first call only, so repeated calls do nothing; the disposing
            // argument makes no difference here.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Called after Dispose(true) so the runtime skips finalization for this object.
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}

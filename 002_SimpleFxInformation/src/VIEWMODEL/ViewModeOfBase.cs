/*
 * Base for view models that supplies property-change notification and per-property validation
 * errors for WPF binding. AddError and ResetError maintain a dictionary from property name to a
 * set of error texts, and they raise ErrorsChanged only when that dictionary actually changes.
 * HasErrors and the GetErrors methods read the same dictionary, and Dispose only records that it
 * ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SimpleFxInformation.VIEWMODEL
{
    internal class ViewModeOfBase : INotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {

        #region イベント
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ViewModeOfBase()
        {

        }

        private void NotifyPropertyChanged(String info)
        {
            // PropertyChanged は null 許容型なので必ず null チェックを行います。
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
        /// <summary>
        /// プロパティ変更イベントの設定
        /// </summary>
        /// <param name="name">プロパティ名</param>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected void RaisePropertyChanged(string name)
        {
            // A null name is dropped here, whereas OnPropertyChanged passes it through unchanged.
            if (name != null)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Members
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        private bool _disposedValue;

        /// <summary>
        /// Holds only properties that have at least one error: AddError never leaves an empty set
        /// and ResetError removes the whole entry, which keeps HasErrors exact.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> mCurrentErrors = new Dictionary<string, HashSet<string>>();


        public bool HasErrors => mCurrentErrors.Any();

        /// <summary>
        /// When called without an argument, CallerMemberName fills in the calling member's name;
        /// AddError and ResetError pass the property name explicitly.
        /// </summary>
        protected virtual void RaiseErrorsChanged([CallerMemberName] string propertyName = "")
        {
            if (this.ErrorsChanged != null)
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Because this is an explicit implementation, any caller going through the
        /// INotifyDataErrorInfo interface, such as WPF binding, reaches this method and not the
        /// public GetErrors below; it returns null for an empty or unknown name and otherwise the
        /// stored set itself, not a copy.
        /// </summary>
        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)
                  || (!mCurrentErrors.ContainsKey(propertyName)))
            {
                return null;
            }

            return mCurrentErrors[propertyName];

        }

        protected bool AddError(string PropertyName, string ErrorText)
        {
            if (String.IsNullOrEmpty(PropertyName))
            {
                throw new ArgumentException("PropertyName");
            }
            if (String.IsNullOrEmpty(ErrorText))
            {
                throw new ArgumentException("ErrorText");
            }
            if (mCurrentErrors.ContainsKey(PropertyName) == false)
            {
                mCurrentErrors[PropertyName] = new HashSet<string>();
            }
            // HashSet.Add returns false for a duplicate text, so adding "x" twice to one property
            // raises ErrorsChanged only on the first call and returns false on the second.
            var _Ret = mCurrentErrors[PropertyName].Add(ErrorText);
            if (_Ret == true)
            {
                this.RaiseErrorsChanged(PropertyName);
            }

            return _Ret;
        }

        protected bool ResetError(string PropertyName)
        {
            if (String.IsNullOrEmpty(PropertyName))
            {
                throw new ArgumentException("PropertyName");
            }
            // Clears every error of the property at once; an unknown name returns false and raises
            // no event.
            var _Ret = mCurrentErrors.Remove(PropertyName);

            if (_Ret == true)
            {
                this.RaiseErrorsChanged(PropertyName);
            }
            return _Ret;
        }



        /// <summary>
        /// INotifyDataErrorInfoのバリデーション結果を返却する処理
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns>IEnumerable</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            return GetErrorsG(propertyName);
        }


        /// <summary>
        /// INotifyDataErrorInfoのバリデーション結果を返却する処理
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns>IEnumerable<string></returns>
        public IEnumerable<string> GetErrorsG(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // A null or empty name flattens the errors of all properties into one read-only
                // list snapshot, so later AddError calls do not change what the caller holds.
                return mCurrentErrors.Values.SelectMany(p => p).ToList().AsReadOnly();
            }
            else
            {
                if (mCurrentErrors.ContainsKey(propertyName))
                {
                    return mCurrentErrors[propertyName].ToList().AsReadOnly();
                }
                else
                {
                    // An unknown name gives an empty sequence instead of null, unlike the
                    // interface implementation above.
                    return Enumerable.Empty<string>();
                }

            }


        }



        /// <summary>
        /// Dispose処理（デザインパターン用）
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Only the flag is set; the disposing argument is not used and nothing is released
                // here.
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose処理（IDisposable用）
        /// </summary>
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}

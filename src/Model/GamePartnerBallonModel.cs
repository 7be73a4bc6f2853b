/*
 * Shared bindable model for the game-partner balloon, reached through Instance, which creates the
 * object on first read. Each setter stores its value and then raises PropertyChanged with the
 * property's name, read from a lambda, so bound views refresh. It raises the event even when the
 * new value equals the old one. Title and Content start as empty strings, and the three int
 * properties start at zero.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace GarriTra.Model
{
    internal class GamePartnerBallonModel : INotifyPropertyChanged
    {
        #region 单例


        static GamePartnerBallonModel _instance;
        /// <summary>
        /// Casts the lambda body to MemberExpression, so the lambda must be a plain member access
        /// such as () =&gt; this.Title. Any other body makes the cast throw InvalidCastException.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            MemberExpression body = (MemberExpression) action.Body;
            string propertyName = body.Member.Name;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Returns the member name from the same kind of lambda without raising any event; the same
        /// cast rule applies.
        /// </summary>
        static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            var body = (MemberExpression)action.Body;
            return body.Member.Name;
        }


        public void RaisePropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because invoking an event with no handlers would throw
            // a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 单例
        /// </summary>
        public static GamePartnerBallonModel Instance
        {
            // The first read creates the instance, and every later read returns that same object.
            get
            {
                if (_instance == null)
                    _instance = new GamePartnerBallonModel();
                return _instance;
            }
        }

        #endregion
        /// <summary>
        /// Starts empty rather than null, so a binding shows blank text before the first
        /// assignment.
        /// </summary>
        private string _Title ="";
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                this.RaisePropertyChanged(() => this.Title);
            }
        }

        private string _Content ="";
        public string Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                this.RaisePropertyChanged(() => this.Content);
            }
        }

        /// <summary>
        /// Layout number for the balloon; it starts at 0 until set.
        /// </summary>
        private int _LayoutType;
        public int LayoutType
        {
            get { return _LayoutType; }
            set
            {
                _LayoutType = value;
                this.RaisePropertyChanged(() => this.LayoutType);
            }
        }

        /// <summary>
        /// Game-run type number; it starts at 0.
        /// </summary>
        private int _RunGameType;
        public int RunGameType
        {
            get { return _RunGameType; }
            set
            {
                _RunGameType = value;
                this.RaisePropertyChanged(() => this.RunGameType);
            }
        }

        /// <summary>
        /// Uninstall type number; it starts at 0.
        /// </summary>
        private int _UnInstallGameType;
        public int UnInstallGameType
        {
            get { return _UnInstallGameType; }
            set
            {
                _UnInstallGameType = value;
                this.RaisePropertyChanged(() => this.UnInstallGameType);
            }
        }
    }
}

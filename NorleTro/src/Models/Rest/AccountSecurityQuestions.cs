/*
 * Security questions with selectable answers. AccountSecurityQuestion holds a question and its
 * Respuesta list. Respuesta implements INotifyPropertyChanged so a bound view can recolor an
 * answer through Background.
 */
using NorleTro.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace NorleTro.Models.Rest
{
    public class AccountSecurityQuestion
    {
        public int IDPregunta { get; set; }
        public string TextoPregunta { get; set; }
        public List<Respuesta> Respuestas { get; set; }
        public Error Error { get; set; }
    }

    public class Respuesta : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged only when EqualityComparer&lt;T&gt;.Default sees a change, and
        /// returns whether it did. Setting Background to the color it already has raises nothing.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public int Question { get; set; }
        public string TextoRespuesta { get; set; }
        public bool EsVerdadera { get; set; }

        /// <summary>
        /// IsSelect and the other auto-properties raise no change event; only Background notifies
        /// bindings.
        /// </summary>
        public bool IsSelect { get; set; }
        
        private Color _Background;
        public Color Background {
            get
            {
                
                return _Background;
            }
            set
            {
                SetField(ref _Background, value, nameof(Background));
            }
        }        
    }
}

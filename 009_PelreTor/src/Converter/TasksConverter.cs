/*
 * Three one-way WPF converters turn a task_state value, compared as an integer, into UI output for
 * a task: an icon URI, the visibility of a run control, and a localized tooltip for the operate
 * action. Each tests the value against the task_state members in the same order and has a fallback
 * for null or unmatched values. ConvertBack throws NotSupportedException in all three.
 */
using System;
using System.Text;
using System.Windows.Data;
using TelsaFen.Common;
using System.Windows;
using Newtonsoft.Json;
using FenroRen.ObjM.JsObj;

namespace PelreTor.Converter
{
    internal class TaskStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            // Every branch re-checks value for null before unboxing it, so null skips all
            // comparisons and reaches the final return.
            if (value != null && (int)task_state.TASK_NONE == (int)value)
            {
                return "/SolteVan;component/Imgs/newicon.png";
            }
            else if (value != null && (int)task_state.TASK_RENEW == (int)value)
            {
                return "/SolteVan;component/Imgs/Renewicon.png";
            }
            else if (value != null && (int)task_state.TASK_RUN == (int)value)
            {
                return "/SolteVan;component/Imgs/runingicon.net.png";
            }
            else if (value != null && (int)task_state.TASK_PAUSE == (int)value)
            {
                return "/SolteVan;component/Imgs/stopingicon.png";
            }
            else if (value != null && (int)task_state.TASK_STOP == (int)value)
            {               
                return "/SolteVan;component/Imgs/stop.png";
            }
            else if (value != null && (int)task_state.TASK_FINISH == (int)value)
            {
                return "/SolteVan;component/Imgs/accepticon.net.png";
            }
            // Null and unknown states reuse the finished icon, so they look like completed tasks.
            return "/SolteVan;component/Imgs/accepticon.net.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows the run control for new, renewed, running and stopped tasks and collapses it for
    /// paused and finished ones. For example, TASK_PAUSE gives Collapsed.
    /// </summary>
    internal class TaskGoRunShowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && (int)task_state.TASK_NONE == (int)value)
            {
                return Visibility.Visible;
            }
            else if (value != null && (int)task_state.TASK_RENEW == (int)value)
            {
                return Visibility.Visible;
            }
            else if (value != null && (int)task_state.TASK_RUN == (int)value)
            {
                return Visibility.Visible;
            }
            else if (value != null && (int)task_state.TASK_PAUSE == (int)value)
            {
                return Visibility.Collapsed;
            }
            else if (value != null && (int)task_state.TASK_STOP == (int)value)
            {                   
                // Stopped tasks keep the run control visible, unlike paused ones.
                return Visibility.Visible;
            }
            else if (value != null && (int)task_state.TASK_FINISH == (int)value)
            {                     
                return Visibility.Collapsed;                
            }
            // Null or unmatched values hide the control.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Chooses tooltip text by state: start for new, renewed or finished tasks, stop while running,
    /// and continue when paused or stopped. The text comes from IsFitLanguageService by key.
    /// </summary>
    internal class TaskOperateeToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && (int)task_state.TASK_NONE == (int)value)
            {
                return IsFitLanguageService.GetString("LNG_StartRun");
            }
            else if (value != null && (int)task_state.TASK_RENEW == (int)value)
            {
                return IsFitLanguageService.GetString("LNG_StartRun");
            }
            else if (value != null && (int)task_state.TASK_RUN == (int)value)
            {
                return IsFitLanguageService.GetString("LNG_Stop");
            }
            else if (value != null && (int)task_state.TASK_PAUSE == (int)value)
            {
                // Paused and stopped both offer continue, although TaskGoRunShowConverter shows
                // the run control only for stopped.
                return IsFitLanguageService.GetString("LNG_Continue");
            }
            else if (value != null && (int)task_state.TASK_STOP == (int)value)
            {
                return IsFitLanguageService.GetString("LNG_Continue");                 
            }
            else if (value != null && (int)task_state.TASK_FINISH == (int)value)
            {
                return IsFitLanguageService.GetString("LNG_StartRun");                 
            }
            // Null or unmatched values give an empty tooltip and skip the language lookup.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Adds an attached CalendarDisplayMode property that makes a DatePicker pick a month or a year
 * instead of a day. Setting the property queues SetCalendarEventHandlers, which swaps the picker's
 * CalendarOpened and CalendarClosed handlers for the chosen mode. On open, the popup calendar
 * starts one level up (Year view for months, Decade view for years) and gets a DisplayModeChanged
 * handler. When the user clicks down a level, that handler selects the first day of the displayed
 * month and closes the drop-down. On close, the picker copies the calendar's date and the handler
 * is removed.
 */
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// Holds only static members. It serves as the owner type of the attached property.
    /// </summary>
    public class DatePickerCalendar
    {
        #region CalendarDisplayMode

        public static CalendarDisplayMode GetCalendarDisplayMode(DependencyObject dobj)
        {
            return (CalendarDisplayMode)dobj.GetValue(CalendarDisplayModeProperty);
        }

        public static void SetCalendarDisplayMode(DependencyObject dobj, CalendarDisplayMode value)
        {
            dobj.SetValue(CalendarDisplayModeProperty, value);
        }

        // Using a DependencyProperty as the backing store for CalendarDisplayMode.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CalendarDisplayModeProperty =
            DependencyProperty.RegisterAttached("CalendarDisplayMode", typeof(CalendarDisplayMode), typeof(DatePickerCalendar), new PropertyMetadata(OnCalendarDisplayModeProperty));

        private static void OnCalendarDisplayModeProperty(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            // The cast means attaching this property to anything other than a DatePicker throws
            // InvalidCastException. The handler swap is queued at Loaded priority instead of
            // running inline.
            var datePicker = (DatePicker)dobj;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                new Action<DatePicker, DependencyPropertyChangedEventArgs>(SetCalendarEventHandlers), datePicker, e);
        }

        private static void SetCalendarEventHandlers(DatePicker datePicker, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue) { return; }
            if ((CalendarDisplayMode)e.NewValue == CalendarDisplayMode.Month)
            {
                // Removing before adding keeps a handler from being subscribed twice when the mode
                // is set again. Removing a handler that isn't subscribed does nothing.
                datePicker.CalendarOpened -= DatePickerOnYearCalendarOpened;
                datePicker.CalendarClosed -= DatePickerOnYearCalendarClosed;
                datePicker.CalendarOpened += DatePickerOnMonthCalendarOpened;
                datePicker.CalendarClosed += DatePickerOnMonthCalendarClosed;
            }
            else if ((CalendarDisplayMode)e.NewValue == CalendarDisplayMode.Year)
            {
                datePicker.CalendarOpened -= DatePickerOnMonthCalendarOpened;
                datePicker.CalendarClosed -= DatePickerOnMonthCalendarClosed;
                datePicker.CalendarOpened += DatePickerOnYearCalendarOpened;
                datePicker.CalendarClosed += DatePickerOnYearCalendarClosed;
            }
            else
            {
                // Any other mode, such as Decade, detaches all four handlers and leaves normal day
                // picking.
                datePicker.CalendarOpened -= DatePickerOnMonthCalendarOpened;
                datePicker.CalendarClosed -= DatePickerOnMonthCalendarClosed;
                datePicker.CalendarOpened -= DatePickerOnYearCalendarOpened;
                datePicker.CalendarClosed -= DatePickerOnYearCalendarClosed;
            }
        }

        private static void CalendarOnYearDisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            var calendar = (Calendar)sender;
            // Fires on every mode change. Only the step down from Decade to Year means a year was
            // clicked.
            if (calendar.DisplayMode != CalendarMode.Year) { return; }
            // DisplayDate now carries the clicked year. For example, a display date in mid-July
            // becomes the 1st of July of that year.
            calendar.SelectedDate = GetSelectedCalendarDate(calendar.DisplayDate);
            var datePicker = GetCalendarsDatePicker(calendar);
            datePicker.IsDropDownOpen = false;
        }

        private static void DatePickerOnYearCalendarOpened(object sender, RoutedEventArgs e)
        {
            var calendar = GetDatePickerCalendar(sender);
            // Opening one level above the target makes the user's click drop a level, which is
            // what triggers the handler.
            calendar.DisplayMode = CalendarMode.Decade;
            calendar.DisplayModeChanged += CalendarOnYearDisplayModeChanged;
        }

        private static void DatePickerOnYearCalendarClosed(object sender, RoutedEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            var calendar = GetDatePickerCalendar(sender);
            // Copies whatever the calendar holds, which may be null.
            datePicker.SelectedDate = calendar.SelectedDate;
            // Detached on close so the next open doesn't add a second subscription.
            calendar.DisplayModeChanged -= CalendarOnYearDisplayModeChanged;
        }

        private static void DatePickerOnMonthCalendarOpened(object sender, RoutedEventArgs routedEventArgs)
        {
            var calendar = GetDatePickerCalendar(sender);
            calendar.DisplayMode = CalendarMode.Year;
            calendar.DisplayModeChanged += CalendarOnMonthDisplayModeChanged;
        }

        private static void DatePickerOnMonthCalendarClosed(object sender, RoutedEventArgs routedEventArgs)
        {
            var datePicker = (DatePicker)sender;
            var calendar = GetDatePickerCalendar(sender);
            datePicker.SelectedDate = calendar.SelectedDate;
            calendar.DisplayModeChanged -= CalendarOnMonthDisplayModeChanged;
        }

        private static void CalendarOnMonthDisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            var calendar = (Calendar)sender;
            if (calendar.DisplayMode != CalendarMode.Month) { return; }
            calendar.SelectedDate = GetSelectedCalendarDate(calendar.DisplayDate);
            var datePicker = GetCalendarsDatePicker(calendar);
            datePicker.IsDropDownOpen = false;
        }

        private static Calendar GetDatePickerCalendar(object sender)
        {
            var datePicker = (DatePicker)sender;
            // Relies on the DatePicker template naming its popup PART_Popup and on the popup's
            // child being the Calendar.
            var popup = (Popup)datePicker.Template.FindName("PART_Popup", datePicker);
            return (Calendar)popup.Child;
        }

        private static DatePicker GetCalendarsDatePicker(FrameworkElement child)
        {
            // Walks up logical parents until it finds the element named PART_Root, whose
            // TemplatedParent is the owning DatePicker. If a null Parent is reached first, the
            // next Name access throws NullReferenceException.
            var parent = (FrameworkElement)child.Parent;
            if (parent.Name == "PART_Root") { return (DatePicker)parent.TemplatedParent; }
            return GetCalendarsDatePicker(parent);
        }

        private static DateTime? GetSelectedCalendarDate(DateTime? selectedDate)
        {
            // Null stays null. Otherwise the day is reset to 1 and the time to midnight.
            if (!selectedDate.HasValue) { return null; }
            return new DateTime(selectedDate.Value.Year, selectedDate.Value.Month, 1);
        }

        #endregion CalendarDisplayMode
    }
}

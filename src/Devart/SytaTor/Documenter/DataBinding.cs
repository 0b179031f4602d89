/*
 * Keeps values of .NET objects in step with elements of a page in an embedded browser, in both
 * directions. Each Add call records an element id, a JS event name, a JS update function, a data
 * source and a dotted property path. When a page finishes loading, every recorded value is pushed
 * into the page by calling window.<function>(id, value), and 300 ms later one browser handler is
 * attached for each distinct event name. When the page raises such an event, the id and new text
 * are matched to a record, converted to the property's type and written back, by reflection or
 * through the IDocModel property store. Sources implementing INotifyPropertyChanged push later
 * changes themselves, and Clear or Dispose drops those subscriptions with the browser handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Cef;

namespace Devart.SytaTor.Documenter
{
    #region DataBinding

    public class DataBinding : IDisposable
    {
        [System.Diagnostics.DebuggerDisplay("{DataSource} (Id = {ItemId}, Property={Property})")]
        class BindingEntry
        {
            public string GetItemId() { return itemId; }
            public void SetItemId(string value) { itemId = value; }

            public string GetEventName() { return eventName; }
            public void SetEventName(string value) { eventName = value; }

            public string GetHandlerName() { return handlerName; }
            public void SetHandlerName(string value) { handlerName = value; }

            public object GetDataSource() { return dataSource; }
            public void SetDataSource(object value) { dataSource = value; }

            public string GetPropertyName() { return propertyName; }//dot divided
            public void SetPropertyName(string value) { propertyName = value; }

            private string itemId;
            private string eventName;
            private string handlerName;
            private object dataSource;
            private string propertyName;
        }

        /// <summary>
        /// The timer is created stopped and only started at the end of UpdateGuiProperties, so
        /// handlers are attached after each page load, on the UI thread because it is a Windows
        /// Forms timer.
        /// </summary>
        public DataBinding(Devart.Cef.WebBrowser browser)
        {
            this.browser = browser;
            this.browser.LoadEnd += Browser_LoadEnd;
            this.doWorkThenUpdateTimer = new Timer();
            this.doWorkThenUpdateTimer.Interval = 300;
            this.doWorkThenUpdateTimer.Stop();
            this.doWorkThenUpdateTimer.Tick += doWorkThenUpdateTimer_Tick;
        }

        #region IDisposable

        /// <summary>
        /// Disposing the timer stops a pending tick before Clear removes the browser handlers and
        /// the records.
        /// </summary>
        public void Dispose()
        {
            if (this.doWorkThenUpdateTimer != null)
                this.doWorkThenUpdateTimer.Dispose();
            Clear();
        }

        #endregion IDisposable

        #region Methods

        /// <summary>
        /// After this the binding is empty, so a later page load pushes nothing until Add is called
        /// again.
        /// </summary>
        public void Clear()
        {
            // если уничтожают коллекцию, то удалять подписки на события, иначе можно получить MemoryLeek и он будет накапливаться

            foreach (BindingEntry rec in records)
            {
                INotifyPropertyChanged inpc = rec.GetDataSource() as INotifyPropertyChanged;
                if (inpc != null)
                    inpc.PropertyChanged -= data_PropertyChanged;
            }

            this.browser.ClearEvents();
            records.Clear();
            intertwiningEvents.Clear();
        }

        /// <summary>
        /// Register properties
        /// </summary>
        /// <param name="itemId">elements id</param>
        /// <param name="eventChanged">JS event to signal that the property must be updated in .NET</param>
        /// <param name="eventUpdate">JS function to call when a property in .NET is changed</param>
        /// <param name="dataSource">Object that has the properties</param>
        /// <param name="propertyName">Property list delimited with '.', f.sample: "Query.HiText"</param>
        public void Add(string itemId, string eventChanged, string eventUpdate, object dataSource, string propertyName)
        {
            // A source is subscribed only when no earlier entry holds the same object (== on
            // object compares references), so a source bound to several properties gets a single
            // handler and data_PropertyChanged picks the entry by property name.
            INotifyPropertyChanged inpc = dataSource as INotifyPropertyChanged;
            if (inpc != null)
            {
                // проверим чтобы не подписаться дважды на одно и тоже
                if (records.FirstOrDefault(r => r.GetDataSource() == dataSource) == null)
                    inpc.PropertyChanged += data_PropertyChanged;
            }
            // Entries are not deduplicated: adding the same id and event twice keeps both, and
            // control_OnEvent uses only the first.
            BindingEntry entry = new BindingEntry();
            entry.SetItemId(itemId);
            entry.SetPropertyName(propertyName);
            entry.SetDataSource(dataSource);
            entry.SetEventName(eventChanged);
            entry.SetHandlerName(eventUpdate);
            records.Add(entry);
        }

        /// <summary>
        /// Set properties to controls
        /// </summary>
        private void UpdateGuiProperties()
        {
            // Event names are gathered without duplicates, so two elements sharing an event such
            // as "change" get one browser handler and control_OnEvent tells them apart by id.
            foreach (BindingEntry record in records)
            {
                // регистрируем тольк однажды регистрировать
                if (!intertwiningEvents.Contains(record.GetEventName()))
                    intertwiningEvents.Add(record.GetEventName());
                
                // установим свойство
                SetProperty(record);
            }

            // ждем пока страница обновится
            this.doWorkThenUpdateTimer.Start();
        }
        
        /// <summary>
        /// Stopping first makes each Start produce one tick; the list holds every event name seen
        /// since the last Clear.
        /// </summary>
        void doWorkThenUpdateTimer_Tick(object sender, EventArgs e)
        {
            this.doWorkThenUpdateTimer.Stop();
            
            //регистрируем события после прогрузки страницы
            foreach (string str in intertwiningEvents)
                this.browser.AddEventHandler(str, control_OnEvent);
        }

        /// <summary>
        /// Runs on every load, reloads included, so all bound values are pushed again each time.
        /// </summary>
        private void Browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            UpdateGuiProperties();
        }

        /// <summary>
        /// The value is looked up as a plain .NET property path first, then in the property store,
        /// and a value that is null is skipped. The value is placed inside single quotes in the script,
        /// which is why it has to be escaped first.
        /// </summary>
        private void SetProperty(BindingEntry rec)
        {
            object value = FindChildProperty(rec.GetDataSource(), rec.GetPropertyName());
            // Example: handler "setText", id "title" and value It's give
            // window.setText('title','It\'s'); a bool is sent through ToString as "True" or
            // "False", while GetCastedValue expects integer text coming back.
            if (value != null)
                this.browser.ExecuteJavaScript(string.Format("window.{0}('{1}','{2}')", rec.GetHandlerName(), rec.GetItemId(), SubValueEscape(value.ToString())));
        }

        /// <summary>
        /// The dotted path must equal e.PropertyName as a whole, so "Query.HiText" is refreshed
        /// only when the source raises that exact string, and only the first matching entry is
        /// updated.
        /// </summary>
        private void data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BindingEntry rec = records.FirstOrDefault(r =>
                r.GetDataSource() == sender
                && r.GetPropertyName() == e.PropertyName
                );
            if (rec != null)
            {
                SetProperty(rec);
            }
        }

        // for a JS string literal
        private static object SubValueEscape(string value)
        {
            // Backslashes are doubled before quotes are escaped; in the other order the backslash
            // added before a quote would be doubled too. Example: a'b\c becomes a\'b\\c, and each
            // CRLF becomes the two characters \n.
            if (value.IndexOf("\\") >= 0)
                value = value.Replace("\\", "\\\\");
            if (value.IndexOf("'") >= 0)
                value = value.Replace("'", "\\'");
            if (value.IndexOf("\r\n") >= 0)
                value = value.Replace("\r\n", "\\n");
            return value;
        }

        // from DOM
        private static object SubValueUnEscape(string value)
        {
            // Turns LF line breaks from the DOM back into CRLF, the form SubValueEscape turns into
            // \n.
            if (value.IndexOf("\n") >= 0)
                return value.Replace("\n", "\r\n");
            return value;
        }

        /// <summary>
        /// Parameters[0] is the element id and Parameters[1] the new value as text; an event from
        /// an element with no matching id and event name is ignored.
        /// </summary>
        private void control_OnEvent(object sender, HandlerEventArgs e)
        {
            string id = e.Parameters[0];
            string value = e.Parameters[1];

            BindingEntry rec = records.FirstOrDefault(r => r.GetItemId() == id && r.GetEventName() == e.Name);
            if (rec == null)
                return;

            // Conversion happens before the write, so a bool or int property receives a typed
            // value rather than the raw text.
            object castvalue = GetCastedValue(rec.GetDataSource(), rec.GetPropertyName(), value);

            SetPropertyValue(rec.GetDataSource(), rec.GetPropertyName(), castvalue);
        }

        private object FindChildProperty(object owner, string propertyName)
        {
            // First a plain .NET property path is tried, then the IDocModel property store. If
            // neither finds a value, this gives null.
            object obj = FindChildProperty2(owner, propertyName);
            // A plain property whose value is null also sends the lookup to the store.
            if (obj == null)
                obj = FindChildIDdocModelProperty(owner, propertyName);
            return obj;
        }

        private Type FindChildPropertyType(object owner, string propertyName)
        {
            Type type = FindChildPropertyType2(owner, propertyName);
            if (type == null)
            {
                object storeValue = FindChildIDdocModelProperty(owner, propertyName);
                // With no type from either source, string is assumed, so GetCastedValue leaves the
                // text unconverted.
                type = storeValue != null ? storeValue.GetType() : typeof(string);
            }
            return type;
        }

        private object FindChildIDdocModelProperty(object owner, string propertyName) // property хранилища свойств
        {
            // Only one- or two-segment paths are handled; longer ones give null. For
            // "Query.HiText", "Query" is looked up as a store property, then as a member, and
            // HiText is read by reflection from that IProperty object; a single segment gives the
            // entry's Value.
            string[] list = propertyName.Split('.');
            IDocModel docModel = owner as IDocModel;
            if (docModel == null)
                return null;
            if (list.Length == 2)
            {
                IProperty prop = docModel.GetProperty(list[0]);
                if (prop == null)
                    prop = docModel.GetMember(list[0]);
                return FindChildProperty2(prop, list[1]);
            }
            else if (list.Length == 1)
            {
                IProperty prop = docModel.GetProperty(list[0]);
                if (prop == null)
                    prop = docModel.GetMember(list[0]);
                return prop.Value;
            }
            return null;
        }

        private void SetPropertyValue(object owner, string propertyName, object Value)
        {
            // Reflection is tried first and the store only when some path segment is not a .NET
            // property; if neither finds the path, an ArgumentException is thrown.
            if (!SetPropertyValue2(owner, propertyName, Value) && !SetIDocModelPropertyValue(owner, propertyName, Value))
                throw new ArgumentException("Cannot find property" + propertyName);
        }

        private bool SetPropertyValue2(object owner, string propertyName, object Value) // обычный property в .Net
        {
            string[] properties = propertyName.Split('.');
            PropertyInfo oProp = null;
            object ownerProp = owner;
            // Every segment but the last is read to reach the owner of the final property, which
            // is then written; for "Query.HiText" it reads owner.Query and sets HiText on it. A
            // missing segment returns false before any write, and non-public properties are
            // included.
            for (int i = 0; i < properties.Length; i++)
            {
                oProp = ownerProp.GetType().GetProperty(properties[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);// все из текущего класса
                if (oProp == null)
                    return false;
                if (i != properties.Length - 1)
                    ownerProp = oProp.GetValue(ownerProp, null);
            }
            oProp.SetValue(ownerProp, Value, null);
            return true;
        }

        private bool SetIDocModelPropertyValue(object owner, string propertyName, object Value) // property хранилища свойств
        {
            string[] list = propertyName.Split('.');
            IDocModel docModel = owner as IDocModel;
            if (docModel == null)
                return false;
            // Mirrors FindChildIDdocModelProperty: with two segments the second is set by
            // reflection on the IProperty object, with one the entry's Value is replaced.
            if (list.Length == 2)
            {
                IProperty prop = docModel.GetProperty(list[0]);
                if (prop == null)
                    prop = docModel.GetMember(list[0]);
                return SetPropertyValue2(prop, list[1], Value);
            }
            else if (list.Length == 1)
            {
                IProperty prop = docModel.GetProperty(list[0]);
                if (prop == null)
                    prop = docModel.GetMember(list[0]);
                prop.Value = Value;
                return true;
            }
            return false;
        }

        private object FindChildProperty2(object owner, string propertyName) // обычный property в .Net
        {
            string[] properties = propertyName.Split('.');
            PropertyInfo oProp = null;
            object ownerProp = owner;
            // Each segment reads a property of the previous value, so the result is the value of
            // the last segment, or null when a segment does not exist.
            foreach (string item in properties)
            {
                oProp = ownerProp.GetType().GetProperty(item, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (oProp == null)
                    return null;
                ownerProp = oProp.GetValue(ownerProp, null);
            }
            return ownerProp;
        }

        private Type FindChildPropertyType2(object owner, string propertyName) // обычный property в .Net
        {
            PropertyInfo oProp = null;
            // Each segment of a dotted path is resolved in turn; if a segment is missing or an
            // intermediate value is null, the lookup falls back to the store.
            string[] properties = propertyName.Split('.');
            object ownerProp = owner;
            for (int i = 0; i < properties.Length; i++)
            {
                oProp = ownerProp.GetType().GetProperty(properties[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); // property своих данных
                if (oProp == null)
                    return null;
                if (i != properties.Length - 1)
                {
                    ownerProp = oProp.GetValue(ownerProp, null);
                    if (ownerProp == null)
                        return null;
                }
            }
            // This is the declared type, not the runtime type of the value, so a property declared
            // as object yields object.
            return oProp.PropertyType;
        }

        private object GetCastedValue(object root, string propertyName, string value)
        {
            Type type = FindChildPropertyType(root, propertyName);
            // Booleans arrive as integer text: "1" gives true, "0" gives false, and any nonzero
            // number gives true; text that is not an integer makes Int32.Parse throw
            // FormatException.
            if (type == typeof(bool))
                return Convert.ToBoolean(Int32.Parse(value));
            if (type == typeof(int))
                return Int32.Parse(value);
            return SubValueUnEscape(value);
        }
        #endregion Methods

        #region Fields

        private Devart.Cef.WebBrowser browser;
        private System.Windows.Forms.Timer doWorkThenUpdateTimer;

        /// <summary>
        /// Add order decides which entry wins in every FirstOrDefault lookup.
        /// </summary>
        List<BindingEntry> records = new List<BindingEntry>(10);
        /// <summary>
        /// Distinct JS event names that get a browser handler on the next timer tick.
        /// </summary>
        List<string> intertwiningEvents = new List<string>(5);

        #endregion Fields
    }

    #endregion DataBinding
}

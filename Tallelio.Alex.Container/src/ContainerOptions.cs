/*
 * Maps window layout and view visibility settings onto string-keyed entries of an AlOptions store.
 * Each getter reads its keys afresh on every call, parses them, and writes the result into a
 * backing field before returning it, so the fields only echo the last read or write. Each setter
 * writes the field and then every key. Numbers are stored with ToString and read back with
 * Int32.Parse, and booleans are stored as "1" or "0". Nothing is cached at construction, so a
 * change made to the store elsewhere shows up on the next read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex.Container {
    public class ContainerOptions {

        /// <summary>
        /// Every property reads and writes through this store, so a null passed to the constructor
        /// makes each accessor throw NullReferenceException.
        /// </summary>
        private AlOptions _options;

  
        //frame
        protected FormWindowState _frameState;
        /// <summary>
        /// The getters assign these struct fields member by member. Rectangle, Size and Point are
        /// value types, so the caller gets a copy, and editing the returned value changes nothing
        /// stored until it is assigned back through the setter.
        /// </summary>
        protected Rectangle _framePosition;
  
        //RMCTreeView
        protected Size _rmcTreeViewDisplaySize;
        protected Point _rmcTreeViewDisplayLocation;
        protected Size _rmcTreeViewFloatingSize;

        //BackgroundSessionView
        protected Size _backgroundSessionViewDisplaySize;
        protected Point _backgroundSessionViewDisplayLocation;
        protected Size _backgroundSessionViewFloatingSize;
        

        /// <summary>
        /// Keeps the reference as given, without reading any option yet.
        /// </summary>
        public ContainerOptions(AlOptions options) {
            _options = options;
        }

        // Form
        public FormWindowState FrameState {
            // Enum.Parse is called with ignoreCase true, so a stored "maximized" reads back as
            // Maximized, and a numeric string such as "2" is accepted too. A name that matches no
            // member, or an empty value, throws ArgumentException.
            get {
                _frameState = (FormWindowState)Enum.Parse(typeof(FormWindowState), _options.GetOptionValue("container.framestate", "Normal"), true);
                return _frameState;
            }
            set {
                _frameState = value;
                // Stored by member name, e.g. FormWindowState.Maximized is saved as "Maximized",
                // which the getter parses back.
                _options.SetOption("container.framestate", _frameState.ToString());
            }
        }

        public Rectangle FramePosition {
            get {
                // With the literals passed as defaults the result is a 640x480 rectangle at 0,0. A
                // stored value that is not an integer, such as "12.5", makes Int32.Parse throw
                // FormatException, and the property read fails.
                _framePosition.X = Int32.Parse(_options.GetOptionValue("container.frameposition.x", "0"));
                _framePosition.Y = Int32.Parse(_options.GetOptionValue("container.frameposition.y", "0"));
                _framePosition.Width = Int32.Parse(_options.GetOptionValue("container.frameposition.width", "640"));
                _framePosition.Height = Int32.Parse(_options.GetOptionValue("container.frameposition.height", "480"));
                return _framePosition;
            }
            set {
                // All four keys are written on every set, even those that did not change.
                _framePosition = value;
                _options.SetOption("container.frameposition.x", _framePosition.X.ToString());
                _options.SetOption("container.frameposition.y", _framePosition.Y.ToString());
                _options.SetOption("container.frameposition.width", _framePosition.Width.ToString());
                _options.SetOption("container.frameposition.height", _framePosition.Height.ToString());
            }
        }

        //RMCTreeView
        public Size RMCTreeViewDisplaySize {
            get {
                // The defaults give 200 wide by 100 high. Height is read before width, which does
                // not matter because the two keys are independent.
                _rmcTreeViewDisplaySize.Height = Int32.Parse(_options.GetOptionValue("container.rmctreeview.displaysize.height", "100"));
                _rmcTreeViewDisplaySize.Width = Int32.Parse(_options.GetOptionValue("container.rmctreeview.displaysize.width", "200"));
                return _rmcTreeViewDisplaySize;
            }
            set {
                _rmcTreeViewDisplaySize = value;
                _options.SetOption("container.rmctreeview.displaysize.width", _rmcTreeViewDisplaySize.Width.ToString());
                _options.SetOption("container.rmctreeview.displaysize.height", _rmcTreeViewDisplaySize.Height.ToString());
            }
        }

        public Point RMCTreeViewDisplayLocation {
            get {
                // Both coordinates default to 200, the same as the background session view's
                // location defaults below.
                _rmcTreeViewDisplayLocation.X = Int32.Parse(_options.GetOptionValue("container.rmctreeview.displaylocation.x", "200"));
                _rmcTreeViewDisplayLocation.Y = Int32.Parse(_options.GetOptionValue("container.rmctreeview.displaylocation.y", "200"));
                return _rmcTreeViewDisplayLocation;
            }
            set {
                _rmcTreeViewDisplayLocation = value;
                _options.SetOption("container.rmctreeview.displaylocation.x", _rmcTreeViewDisplayLocation.X.ToString());
                _options.SetOption("container.rmctreeview.displaylocation.y", _rmcTreeViewDisplayLocation.Y.ToString());
            }
        }

        public Size RMCTreeViewFloatingSize {
            get {
                // The defaults are 500 by 300 (width by height), matching the background session
                // view's floating size.
                _rmcTreeViewFloatingSize.Height = Int32.Parse(_options.GetOptionValue("container.rmctreeview.floatingsize.height", "300"));
                _rmcTreeViewFloatingSize.Width = Int32.Parse(_options.GetOptionValue("container.rmctreeview.floatingsize.width", "500"));
                return _rmcTreeViewFloatingSize;
            }
            set {
                _rmcTreeViewFloatingSize = value;
                _options.SetOption("container.rmctreeview.floatingsize.width", _rmcTreeViewFloatingSize.Width.ToString());
                _options.SetOption("container.rmctreeview.floatingsize.height", _rmcTreeViewFloatingSize.Height.ToString());
            }
        }

        //BackgroundSessionView
        public Size BackgroundSessionViewDisplaySize {
            get {
                // The defaults are 200 wide by 180 high, differing from the tree view's 200 by 100
                // only in height.
                _backgroundSessionViewDisplaySize.Height = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.displaysize.height", "180"));
                _backgroundSessionViewDisplaySize.Width = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.displaysize.width", "200"));
                return _backgroundSessionViewDisplaySize;
            }
            set {
                _backgroundSessionViewDisplaySize = value;
                _options.SetOption("container.backgroundsessionview.displaysize.width", _backgroundSessionViewDisplaySize.Width.ToString());
                _options.SetOption("container.backgroundsessionview.displaysize.height", _backgroundSessionViewDisplaySize.Height.ToString());
            }
        }

        public Point BackgroundSessionViewDisplayLocation {
            get {
                // Uses the same 200,200 default as the tree view location but under its own keys,
                // so the two views are positioned independently.
                _backgroundSessionViewDisplayLocation.X = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.displaylocation.x", "200"));
                _backgroundSessionViewDisplayLocation.Y = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.displaylocation.y", "200"));
                return _backgroundSessionViewDisplayLocation;
            }
            set {
                _backgroundSessionViewDisplayLocation = value;
                _options.SetOption("container.backgroundsessionview.displaylocation.x", _backgroundSessionViewDisplayLocation.X.ToString());
                _options.SetOption("container.backgroundsessionview.displaylocation.y", _backgroundSessionViewDisplayLocation.Y.ToString());
            }
        }

        public Size BackgroundSessionViewFloatingSize {
            get {
                _backgroundSessionViewFloatingSize.Height = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.floatingsize.height", "300"));
                _backgroundSessionViewFloatingSize.Width = Int32.Parse(_options.GetOptionValue("container.backgroundsessionview.floatingsize.width", "500"));
                return _backgroundSessionViewFloatingSize;
            }
            set {
                _backgroundSessionViewFloatingSize = value;
                _options.SetOption("container.backgroundsessionview.floatingsize.width", _backgroundSessionViewFloatingSize.Width.ToString());
                _options.SetOption("container.backgroundsessionview.floatingsize.height", _backgroundSessionViewFloatingSize.Height.ToString());
            }
        }

        public bool ShowBackgroundSessionView {
            get {
                // Only the exact string "1" reads as true; "true", "yes" or " 1" all read as
                // false. With "1" passed as the default, the flag reads as shown unless something
                // else is stored.
                string optionValue = _options.GetOptionValue("container.backgroundsessionview", "1");
                return ("1" == optionValue ? true : false);
            }
            // Writes "1" or "0", the only values the getter's comparison is built around.
            set { _options.SetOption("container.backgroundsessionview", (value ? "1" : "0")); }
        }

        public bool ShowRMCTreeView {
            get {
                // Follows the same "1"/"0" convention as ShowBackgroundSessionView; these three
                // view flags use keys that start with container.show.
                string optionValue = _options.GetOptionValue("container.showrmctreeview", "1");
                return ("1" == optionValue ? true : false);
            }
            set { _options.SetOption("container.showrmctreeview", (value ? "1" : "0")); }
        }

        public bool ShowRMCListView {
            get {
                string optionValue = _options.GetOptionValue("container.showrmclistview", "1");
                return ("1" == optionValue ? true : false);
            }
            set { _options.SetOption("container.showrmclistview", (value ? "1" : "0")); }
        }

        public bool ShowComPortListView {
            get {
                string optionValue = _options.GetOptionValue("container.showcomportlistview", "1");
                return ("1" == optionValue ? true : false);
            }
            set { _options.SetOption("container.showcomportlistview", (value ? "1" : "0")); }
        }


       }
   }

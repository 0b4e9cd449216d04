/*
 * Holds process-wide container state in static fields: options wrapping an AlOptions store, and a
 * lazily built string table that is also handed to EnumDescAttribute.
 */
using Tallelio.Alex.Container.Resources;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.Container
{
    public class ContainerEnv:
        ExternalEnvironment
    {
        /// <summary>
        /// Stays null, and so does Options, until AttachAlOptions runs.
        /// </summary>
        private static ContainerOptions _options = null;
        private static StringResources _stringResource = null;

        public static void AttachAlOptions(AlOptions options) {
            _options = new ContainerOptions(options);
        }

        public static ContainerOptions Options {
            get { return _options; }
        }

        public static StringResources Strings {
            get {
                // Loads on first read; later reads reuse the same instance until
                // ReloadStringResource replaces it.
                if (_stringResource == null) {
                    ReloadStringResource();
                }
                return _stringResource;
            }
        }

        public static void ReloadStringResource() {
            _stringResource = new StringResources("Tallelio.Alex.Container.Resources.strings", typeof(ContainerEnv).Assembly);
            EnumDescAttribute.StringResources = _stringResource;
        }
        
    }
}

using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Views;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.RMCCommander.Views;

namespace Tallelio.Alex.RMCCommander {
}

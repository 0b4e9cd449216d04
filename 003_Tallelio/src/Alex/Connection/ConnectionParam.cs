using Tallelio.Toolkit;
using Tallelio.Alex.Objects;
using Tallelio.Granados;
using Tallelio.Alex.Data;
using Tallelio.Alex.DB;

namespace Tallelio.Alex.Connection
{
}

namespace Tallelio.Alex.Connection
{
}

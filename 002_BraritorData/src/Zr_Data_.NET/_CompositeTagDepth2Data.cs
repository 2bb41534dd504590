namespace Braritor.Data
{
}

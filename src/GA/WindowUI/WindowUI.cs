// The window classes are not among these scripts; AnalyicEventTrigger imports the namespace.
namespace GA.WindowUI
{
}

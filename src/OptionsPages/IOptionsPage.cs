/*
 * Declares an options page that can apply its options.
 */
namespace OptionsPages
{
  internal interface IOptionsPage
  {
    void ApplyOptions();
  } 
} 

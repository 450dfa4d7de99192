/*
 * A text box that copies its Text into the ImmediateText dependency property on every key release
 * and text change, and copies ImmediateText changes back into Text. A binding to ImmediateText,
 * two-way by default, therefore sees edits as they are typed. The control also exposes a clear
 * command that empties the text and is enabled only while text is present; a touch on the
 * template's clear button runs it. Handlers are attached on Loaded and detached on Unloaded.
 */
using System.Windows.Input;
using Noesis;
using NoesisExtensions.Utilities;

namespace NoesisExtensions.Controls
{
  public class SearchBar : Noesis.TextBox
  {
    private Noesis.Button _clearTextButton;

    public string ImmediateText
    {
      get { return (string)GetValue(ImmediateTextProperty); }
      set { SetValue(ImmediateTextProperty, value); }
    }

    public int CornerRadius
    {
      get { return (int)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    public ICommand ClearTextCommand
    {
      get { return (ICommand) GetValue(ClearTextCommandProperty); }
      set { SetValue(ClearTextCommandProperty, value); }
    }

    public static Noesis.DependencyProperty ImmediateTextProperty = Noesis.DependencyProperty.Register(
      "ImmediateText",
      typeof(string),
      typeof(SearchBar),
      new Noesis.FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, immediateTextChanged));

    public static Noesis.DependencyProperty CornerRadiusProperty = Noesis.DependencyProperty.Register(
      "CornerRadius", 
      typeof(int), 
      typeof(SearchBar));

    public static Noesis.DependencyProperty ClearTextCommandProperty = Noesis.DependencyProperty.Register(
      "ClearTextCommand",
      typeof(ICommand),
      typeof(SearchBar));

    public SearchBar()
    {
      Loaded += OnLoaded;
      Unloaded += OnUnloaded;

      // canExecute_ClearText keeps the command disabled while Text is empty.
      ClearTextCommand = new RelayCommand(execute_ClearText, canExecute_ClearText);
    }

    protected void OnLoaded(object sender, Noesis.RoutedEventArgs args)
    {
      KeyUp += handle_KeyUpHandler;
      TextChanged += handle_TextChanged;

      // The template must supply a Button named PART_ClearTextButton, because the next line
      // dereferences it.
      _clearTextButton = GetTemplateChild("PART_ClearTextButton") as Noesis.Button;
      _clearTextButton.TouchDown += clearTextButton_TouchDown;
    }

    protected void OnUnloaded(object sender, Noesis.RoutedEventArgs args)
    {
      KeyUp -= handle_KeyUpHandler;
      TextChanged -= handle_TextChanged;

      _clearTextButton.TouchDown -= clearTextButton_TouchDown;
    }

    private void execute_ClearText(object args)
    {
      // After clearing, the command is asked to re-query canExecute_ClearText so the clear button
      // reflects the empty text.
      Text = null;
      (ClearTextCommand as RelayCommand).UpdateCanExecute();
    }

    private bool canExecute_ClearText(object args)
    {
      return !string.IsNullOrEmpty(Text);
    }

    private static void immediateTextChanged(object sender, Noesis.DependencyPropertyChangedEventArgs args)
    {
      SearchBar textBox = sender as SearchBar;
      string value = args.NewValue as string;
      
      // The equality check ends the round trip: setting Text raises TextChanged, which writes the
      // same value back to ImmediateText, and this callback then sees no difference.
      if (textBox.Text != value)
      {
        textBox.Text = value;
      }
    }

    private void handle_KeyUpHandler(object sender, Noesis.KeyEventArgs e)
    {
      // Key releases and text changes both sync ImmediateText and refresh the clear command's
      // enabled state.
      if (ImmediateText != Text)
      {
        ImmediateText = Text;
      }
      
      (ClearTextCommand as RelayCommand).UpdateCanExecute();
    }

    private void handle_TextChanged(object sender, Noesis.RoutedEventArgs e)
    {
      if (ImmediateText != Text)
      {
        ImmediateText = Text;
      }
      
      (ClearTextCommand as RelayCommand).UpdateCanExecute();
    }

    private void clearTextButton_TouchDown(object sender, Noesis.TouchEventArgs e)
    {
      if (ClearTextCommand.CanExecute(null))
        ClearTextCommand.Execute(null);
      
      // Marks the touch handled so the touch event does not route any further.
      e.Handled = true;
    }
  }
}

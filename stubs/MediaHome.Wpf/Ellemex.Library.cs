// Stand-in for the host application's library (Ellemex.Library): file operations, image helpers,
// commands, wrapped and composite collections and property bindings. Plain working code, only the
// members the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ellemex.Library
{
	/// <summary>
	/// File access of the host.
	/// </summary>
	public static class FileOperations
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		public static Stream Open(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return new FileStream(path, mode, access, share);
		}

		public static Stream OpenRead(string path)
		{
			return File.OpenRead(path);
		}
	}

	/// <summary>
	/// Images the host's views show.
	/// </summary>
	public static class ImageProvider
	{
		private static ImageSource defaultThumbnail;

		/// <summary>
		/// The host's thumbnail for a photo that has none yet.
		/// </summary>
		public static Uri DefaultPhotoThumbnailUri
		{
			get { return new Uri("pack://application:,,,/MediaHome.Wpf;component/Resources/default_photo_thumbnail.png"); }
		}

		public static ImageSource DefaultThumbnail
		{
			get { return defaultThumbnail ?? (defaultThumbnail = CreateImageSource(DefaultPhotoThumbnailUri, true)); }
		}

		/// <summary>
		/// Loads the image at once; a frozen image can be used on any thread.
		/// </summary>
		public static BitmapImage CreateImageSource(Uri uri, bool freeze)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = uri;
			image.EndInit();
			if (freeze)
			{
				image.Freeze();
			}

			return image;
		}

		/// <summary>
		/// Reads the whole stream, so it may be closed afterwards.
		/// </summary>
		public static ImageSource CreateImageSource(Stream stream)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = stream;
			image.EndInit();
			image.Freeze();
			return image;
		}
	}

	/// <summary>
	/// A command made of two callbacks; without a CanExecuteCallback it can always run.
	/// </summary>
	public class GenericCommand : ICommand
	{
		public Action<object> ExecuteCallback { get; set; }

		public Func<object, bool> CanExecuteCallback { get; set; }

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return CanExecuteCallback == null || CanExecuteCallback(parameter);
		}

		public void Execute(object parameter)
		{
			if (ExecuteCallback != null)
			{
				ExecuteCallback(parameter);
			}
		}
	}

	/// <summary>
	/// A command that never can run.
	/// </summary>
	public sealed class NullCommand : ICommand
	{
		private static readonly NullCommand defaultInstance = new NullCommand();

		private NullCommand()
		{
		}

		public static ICommand Default
		{
			get { return defaultInstance; }
		}

		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return false;
		}

		public void Execute(object parameter)
		{
		}
	}

	/// <summary>
	/// A read-only list of wrappers that follows its source collection: each source item gets one wrapper.
	/// </summary>
	public class ObservableWrappedCollection<TSource, TTarget> : ObservableCollection<TTarget>
	{
		private readonly ObservableCollection<TSource> source;
		private readonly Func<TSource, TTarget> converter;

		public ObservableWrappedCollection(ObservableCollection<TSource> source, Func<TSource, TTarget> converter)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (converter == null) throw new ArgumentNullException("converter");
			this.source = source;
			this.converter = converter;
			Reset();
			source.CollectionChanged += Source_CollectionChanged;
		}

		private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					for (int i = 0; i < e.NewItems.Count; i++)
					{
						InsertItem(e.NewStartingIndex + i, converter((TSource)e.NewItems[i]));
					}

					break;
				case NotifyCollectionChangedAction.Remove:
					for (int i = 0; i < e.OldItems.Count; i++)
					{
						RemoveItem(e.OldStartingIndex);
					}

					break;
				default:
					Reset();
					break;
			}
		}

		private void Reset()
		{
			ClearItems();
			foreach (var item in source)
			{
				Add(converter(item));
			}
		}
	}

	/// <summary>
	/// A list made of the lists in Content, one after the other; it follows changes of Content and of
	/// each list that reports its changes.
	/// </summary>
	public class ObservableCompositeCollection<T> : IList, INotifyCollectionChanged
	{
		private readonly ObservableCollection<IList> content = new ObservableCollection<IList>();

		public ObservableCompositeCollection()
		{
			content.CollectionChanged += Content_CollectionChanged;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public ObservableCollection<IList> Content
		{
			get { return content; }
		}

		private IEnumerable<object> AllItems
		{
			get { return content.SelectMany(list => list.Cast<object>()); }
		}

		public int Count
		{
			get { return content.Sum(list => list.Count); }
		}

		public object this[int index]
		{
			get { return AllItems.ElementAt(index); }
			set { throw new NotSupportedException(); }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public IEnumerator GetEnumerator()
		{
			return AllItems.ToList().GetEnumerator();
		}

		public bool Contains(object value)
		{
			return AllItems.Contains(value);
		}

		public int IndexOf(object value)
		{
			return AllItems.ToList().IndexOf(value);
		}

		public void CopyTo(Array array, int index)
		{
			AllItems.ToArray().CopyTo(array, index);
		}

		public int Add(object value)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public void Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		public void Remove(object value)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		private void Content_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (var list in e.OldItems.OfType<INotifyCollectionChanged>())
				{
					list.CollectionChanged -= List_CollectionChanged;
				}
			}

			if (e.NewItems != null)
			{
				foreach (var list in e.NewItems.OfType<INotifyCollectionChanged>())
				{
					list.CollectionChanged += List_CollectionChanged;
				}
			}

			OnReset();
		}

		private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnReset();
		}

		private void OnReset()
		{
			var handler = CollectionChanged;
			if (handler != null)
			{
				handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}
	}

	/// <summary>
	/// The old and new value of a changed property.
	/// </summary>
	public class PropertyChangedEventArgs<T> : EventArgs
	{
		public PropertyChangedEventArgs(T oldValue, T newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public T OldValue { get; private set; }

		public T NewValue { get; private set; }
	}

	/// <summary>
	/// Binds to a property of an object by its path; with a two-way binding, setting Value writes it back.
	/// </summary>
	public sealed class PropertyBinding<T> : IDisposable
	{
		private readonly BindingTarget target;

		public PropertyBinding(object source, string path)
			: this(source, BindingMode.OneWay, path)
		{
		}

		public PropertyBinding(object source, BindingMode mode, string path)
		{
			target = new BindingTarget(this);
			BindingOperations.SetBinding(target, BindingTarget.ValueProperty, new Binding(path) { Source = source, Mode = mode });
		}

		public event EventHandler<PropertyChangedEventArgs<T>> ValueChanged;

		public T Value
		{
			get { return (T)target.GetValue(BindingTarget.ValueProperty); }
			set { target.SetCurrentValue(BindingTarget.ValueProperty, value); }
		}

		public void Dispose()
		{
			BindingOperations.ClearBinding(target, BindingTarget.ValueProperty);
		}

		private void OnValueChanged(T oldValue, T newValue)
		{
			var handler = ValueChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs<T>(oldValue, newValue));
			}
		}

		private sealed class BindingTarget : DependencyObject
		{
			public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
				"Value", typeof(T), typeof(BindingTarget),
				new PropertyMetadata(default(T), (d, e) => ((BindingTarget)d).owner.OnValueChanged((T)e.OldValue, (T)e.NewValue)));

			private readonly PropertyBinding<T> owner;

			public BindingTarget(PropertyBinding<T> owner)
			{
				this.owner = owner;
			}
		}
	}
}

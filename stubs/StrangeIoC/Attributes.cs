// Stand-in for StrangeIoC (the global attributes Inject, PostConstruct, Deconstruct).
using System;

/// <summary>Marks a public settable property to be filled by the injector, optionally by a name key.</summary>
[AttributeUsage(AttributeTargets.Property, Inherited = true)]
public class Inject : Attribute
{
	public Inject() { }

	public Inject(object name)
	{
		this.name = name;
	}

	public object name { get; private set; }
}

/// <summary>Marks a method (any access) that the injector calls after the properties are injected.</summary>
[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class PostConstruct : Attribute
{
}

/// <summary>Marks a method (any access) that is called when an instance is released or its view removed.</summary>
[AttributeUsage(AttributeTargets.Method, Inherited = true)]
public class Deconstruct : Attribute
{
}

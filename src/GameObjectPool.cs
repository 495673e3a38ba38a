/*
 * Keeps pooled objects on a stack. Construction creates count objects through create_fn, and pop
 * creates another batch of count whenever the stack is empty. Push returns an object with no size
 * limit or duplicate check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GameObjectPool<T> where T : class
{
	public delegate T Func();
	
	public GameObjectPool( short count, Func fn )
	{
		this.count = count;
		create_fn = fn;
		objects = new Stack<T>(this.count);
		allocate();
	}
	
	void allocate()
	{
		for( int i = 0; i < count; i++ )
		{
			objects.Push( create_fn() );
		}
	}
	
	public T pop()
	{
		if( objects.Count <= 0 )
			allocate();
		return objects.Pop();
	}
	
	public void push( T obj )
	{
		objects.Push( obj );
	}

	short count;
    Func create_fn;
    private Stack<T>    objects;
};

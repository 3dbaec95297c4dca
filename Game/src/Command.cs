/*
 * Delegate for handlers that take a command string plus an argument array and return a Boolean.
 */
using System;

public delegate Boolean Command(String cmd, String[] args);
